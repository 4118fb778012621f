-- 产前检查与产科门诊: 视图, 过程, 趋势图标准值, 及其起始数据
-- 产科门诊在管档案: 孕产妇档案, 建档状态 jdzt(已建档 jd), 门诊病人号 patientid(建档医院的诊疗卡)
-- 入院登记 rydj: 有未删除的住院登记
create view vw_ycf_mzgzt_zg as
select jbzl.*, jbzl.jd as jdzt, kxx.patientid,
    case when exists (select 1 from sj_ycf_ck_rydj rydj where rydj.daid = jbzl.ycfid and rydj.yhid = jbzl.yhid and rydj.zt = 0) then 1 else 0 end as rydj
from sj_ycf_jbzl jbzl
left join sj_fybj_kxx kxx on kxx.kxxid = jbzl.kxxid and kxx.yhid = jbzl.yhid and kxx.dwid = jbzl.jdyyid
GO
-- HIS 挂号病人在本系统的在管档案(未结案), 按身份证号 sfz_hm、门诊病人号 patientid 或卡号 jzkh 对上
create view vw_ckmz_hs_zg as
select jbzl.yhid, jbzl.ycfid, jbzl.grid, jbzl.ycfbh, jbzl.sfz_hm, jbzl.kh as jzkh, kxx.patientid, jbzl.jdrq, jbzl.jdyyid, jbzl.jdyy,
    jbzl.mcyj, jbzl.ycq, jbzl.gwycf, jbzl.ckdj
from sj_ycf_jbzl jbzl
left join sj_fybj_kxx kxx on kxx.kxxid = jbzl.kxxid and kxx.yhid = jbzl.yhid and kxx.dwid = jbzl.jdyyid
where jbzl.zt = 0 and jbzl.ja = 0
GO
-- 产科门诊预约随访: 预约通知(单位 dwid, 预约日期 yyrq)连同孕产妇档案
create view vw_ckmz_yysf as
select yytz.*, jbzl.xm, jbzl.sfz_hm, jbzl.kh, jbzl.lxdh, jbzl.ycfbh, jbzl.grid, jbzl.mcyj, jbzl.jdyyid, jbzl.hkdz_dqid, jbzl.jtzz_dqid, jbzl.gsd_dqid,
    jbzl.ja, jbzl.gsdwid, jbzl.ckdj, jbzl.gwycf, jbzl.ycq,
    case when exists (select 1 from sj_ycf_ck_rydj rydj where rydj.daid = jbzl.ycfid and rydj.yhid = jbzl.yhid and rydj.zt = 0) then 1 else 0 end as rydj
from sj_fybj_yytz yytz
inner join sj_ycf_jbzl jbzl on jbzl.ycfid = yytz.daid and jbzl.yhid = yytz.yhid
where yytz.zt = 0 and jbzl.zt = 0
GO
-- 门诊登记表: 每次产前检查连同孕产妇档案; 就诊医院 jzyyid 即诊断医院, 居住地 dqid 即归属地
create view vw_ycf_mzdjb as
select cqjc.sjid, cqjc.ycfid, cqjc.jcrq, cqjc.yz, cqjc.yz2, cqjc.sz, cqjc.jccs, cqjc.mzh, cqjc.zs, cqjc.yszd, cqjc.bjzd,
    cqjc.zdys, cqjc.zdysid, cqjc.zdyy, cqjc.zdyyid as jzyyid,
    jbzl.xm, jbzl.kh, jbzl.sfz_hm, jbzl.lxdh, jbzl.nl, jbzl.ycfbh, jbzl.jdrq, jbzl.mcyj, jbzl.ycq, jbzl.yc, jbzl.cc, jbzl.dqfl,
    jbzl.gwycf, jbzl.ckdj, jbzl.sbsc, jbzl.ja, jbzl.zzrc, jbzl.ycfsw,
    jbzl.hkdz_dqid, jbzl.hkdz_dqfhmc, jbzl.jtzz_dqid, jbzl.jtzz_dqfhmc, jbzl.gsd_dqid as dqid
from sj_ycf_cqjc cqjc
inner join sj_ycf_jbzl jbzl on jbzl.ycfid = cqjc.ycfid and jbzl.yhid = cqjc.yhid
where cqjc.zt = 0 and jbzl.zt = 0
GO
-- 产检趋势图的标准曲线: 类别 lb(tzbz 孕期增重, 按孕前BMI分类 fl 1..4; gg 宫高), 孕周 yz 的最大、最小、平均值
create table dm_ycf_cqjc_chart (
    lb varchar(20) not null,
    fl varchar(20) not null,
    yz int not null,
    maxvalue decimal(18,2),
    minvalue decimal(18,2),
    avtvalue decimal(18,2),
    primary key (lb, fl, yz)
)
GO
-- 产检趋势图: 档案@ycfid 各标准孕周的最大、最小、平均值, 及该孕周最近一次产检所测的值 jcvalue
-- (宫高 gg 或 ggbz、腹围 fw 或 fwbz 取其体格测量; 孕期增重 tzbz 为测量体重减孕前体重), 没有产检时为 null
create procedure proc_cqjc_chart @yhid varchar(50), @ycfid varchar(50), @lb varchar(20), @fl varchar(20) as
select bz.yz, bz.maxvalue, bz.minvalue, bz.avtvalue,
    (select top 1 case when @lb in ('gg', 'ggbz') then cl.tgjc_gg when @lb in ('fw', 'fwbz') then cl.tgjc_fw else cl.tgjc_tz - jbqk.tgjc_yqtz end
     from sj_ycf_cqjc cqjc
     inner join sj_ycf_tgcl cl on cl.clid = cqjc.tgjc_clid and cl.yhid = cqjc.yhid
     left join sj_ycf_jbqk jbqk on jbqk.ycfid = cqjc.ycfid and jbqk.yhid = cqjc.yhid
     where cqjc.yhid = @yhid and cqjc.ycfid = @ycfid and cqjc.zt = 0 and cqjc.yz2 = bz.yz
     order by cqjc.jcrq desc) as jcvalue
from dm_ycf_cqjc_chart bz
where bz.lb = @lb and bz.fl = @fl
order by bz.yz
GO
-- 某日的产检预约人数: 单位@jzyyid 医生@jzysid 的产前检查所约在@yyrq 当天的未关闭预约, 上午 am_zs、下午 pm_zs
create procedure proc_dpsc_yqjcyyqk @yhid varchar(50), @jzyyid varchar(50), @jzysid varchar(50), @yyrq varchar(30) as
select count(*) as zs,
    isnull(sum(case when yytz.yyrq_sj = N'上午' then 1 else 0 end), 0) as am_zs,
    isnull(sum(case when yytz.yyrq_sj = N'下午' then 1 else 0 end), 0) as pm_zs
from sj_fybj_yytz yytz
inner join sj_ycf_cqjc cqjc on cqjc.sjid = yytz.dybid and cqjc.yhid = yytz.yhid
where yytz.yhid = @yhid and yytz.dwid = @jzyyid and yytz.dyb = 'sj_ycf_cqjc' and yytz.zt = 0 and yytz.gb = 0
    and cqjc.zdysid = @jzysid and datediff(day, yytz.yyrq, @yyrq) = 0
GO
-- 产科门诊病人: 在管档案 jdlist(单位@swdw 建档, 或归属地编码以@swdw 开头), 及今天以前未到的预约 sflist;
-- @where 为调用方的条件(" and …"), @value 为检索的姓名、卡号、身份证号或电话
create procedure proc_ckmz_hs @yhid varchar(50), @swdw varchar(50), @ksid varchar(50), @value nvarchar(50), @where nvarchar(1000) as
declare @find nvarchar(1000) = ' and (xm like ''%' + replace(@value, '''', '''''') + '%'' or kh like ''%' + replace(@value, '''', '''''')
    + '%'' or sfz_hm like ''%' + replace(@value, '''', '''''') + '%'' or lxdh like ''%' + replace(@value, '''', '''''') + '%'')';
if @value = '' begin set @find = '' end;
exec('select * from vw_ycf_mzgzt_zg where yhid=''' + @yhid + ''' and zt=0 and ja=0 and (jdyyid=''' + @swdw + ''' or gsd_dqid like '''
    + @swdw + '%'')' + @where + @find + ' order by jdrq desc');
exec('select * from vw_ckmz_yysf where yhid=''' + @yhid + ''' and yd=0 and gb=0 and yyrq<dateadd(day, 1, convert(varchar(10), getdate(), 23))'
    + ' and (dwid=''' + @swdw + ''' or gsd_dqid like ''' + @swdw + '%'')' + @where + @find + ' order by yyrq')
GO
insert into dm_ycf_cqjc_chart (lb, fl, yz, maxvalue, minvalue, avtvalue) values
    ('tzbz', '2', 16, 4.0, 1.0, 2.5), ('tzbz', '2', 18, 5.0, 1.5, 3.5), ('tzbz', '2', 20, 6.5, 2.0, 4.5),
    ('gg', '', 16, 16.0, 10.0, 13.0), ('gg', '', 18, 18.0, 13.0, 15.5), ('gg', '', 20, 21.4, 15.3, 18.0),
    -- 门诊病历(MaternalBasicInfo.mzblLoad)所用的宫高 ggbz、腹围 fwbz(分类 1)
    ('ggbz', '1', 16, 16.0, 10.0, 13.0), ('ggbz', '1', 19, 20.0, 14.0, 17.0), ('ggbz', '1', 22, 23.0, 17.0, 20.0),
    ('fwbz', '1', 16, 85.0, 72.0, 78.0), ('fwbz', '1', 19, 90.0, 76.0, 83.0), ('fwbz', '1', 22, 95.0, 80.0, 87.0)
-- 门诊挂号从 HIS 检索(109025): 妇幼保健院 dw01, 及直接读 HIS 挂号表的第二人民医院 dw23070001(黄医生 czy2307)
insert into dm_xtgl_dwdm (dwid, yhid, mc, dqid, dqid_xq, xzjb, yyjb, lxdh) values ('dw23070001', 'yh01', N'第二人民医院', '450102', '450102', 4, N'二级甲等', '0771-5552307')
insert into dm_xtgl_dwdm_bmks (ksid, yhid, dwid, mc) values ('ks2307', 'yh01', 'dw23070001', N'产科')
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm) values ('ry2307', 'yh01', 'dw23070001', 'ks2307', N'黄医生')
insert into dm_xtgl_qxgl_czy (czyid, yhid, dwid, ryid, czyjb) values ('czy2307', 'yh01', 'dw23070001', 'ry2307', 99)
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) select 'yh01', 'dw01', '109025', N'门诊挂号从HIS检索', 'True'
    where not exists (select 1 from dm_xtgl_bdcs where yhid='yh01' and dwid='dw01' and csdm='109025')
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) values ('yh01', 'dw23070001', '109025', N'门诊挂号从HIS检索', 'True')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values
    ('czy01', 'sj_ycf_cqjc', 'browse'), ('czy01', 'sj_ycf_mzgzt_hs', 'browse'), ('czy2307', 'sj_ycf_mzgzt_hs', 'browse')
-- HIS 挂号表的姓名拼音 xm_code, 及第二人民医院今天的两个挂号
alter table sj_his_registerlist add xm_code varchar(100)
insert into sj_his_registerlist (RegisterId, PatientID, Number, Name, ContactID, BirtDay, Age, PhoneNumber, Address, PatientType, DepartmentsName, DoctorName, RegisterTime, xm_code) values
    ('gh2301', 'p2301', 'mz2301', N'黄丽', '450102199608080026', '1996-08-08', '30', '13800002301', N'广西壮族自治区南宁市兴宁区民生路5号', N'门诊', N'产科', N'黄医生', getdate(), 'huangli'),
    ('gh2302', 'p2302', 'mz2302', N'周敏', '450102199309090047', '1993-09-09', '33', '13800002302', N'广西壮族自治区南宁市兴宁区新华街2号', N'门诊', N'产科', N'李医生', getdate(), 'zhoumin')
-- 孕产妇档案: pn01 赵敏(孕20周, 今天和28天前各有一次体格测量, 今天有一个待到的产检预约),
-- pn02 刘洋(HIS 病人 p002, 孕18周, 14天前一次产检(带测量值)及其就诊, 约在14天后上午、下午各一)
insert into sj_ycf_jbzl (yhid, ycfid, grid, dwid, jdyyid, jdyy, jdysid, jdys, jd, ja, zt, xm, sfz_lx, sfz_hm, csrq, nl, kh, ycfbh, lxdh, kxxid,
    mcyj, ycq, jdrq, yc, cc, gwycf, ckdj, sbsc, zzrc, ycfsw, hkdz_dqid, hkdz_dqfhmc, jtzz_dqid, jtzz_dqfhmc, gsd_dqid, gsdwid, last_modified) values
    ('yh01', 'pn01', 'pg01', 'dw01', 'dw01', N'妇幼保健院', 'ry01', N'张医生', 1, 0, 0, N'赵敏', N'居民身份证', '450103199204040028', '1992-04-04', 34, 'mz101', 'YCF0001', '13800000101', 'kx01',
        dateadd(day, -140, convert(varchar(10), getdate(), 23)), dateadd(day, 140, convert(varchar(10), getdate(), 23)), dateadd(day, -30, getdate()), 1, 0, 0, 0, 0, 0, 0,
        '450103', N'广西壮族自治区南宁市青秀区', '450103', N'广西壮族自治区南宁市青秀区', '450103', 'dw01', getdate()),
    ('yh01', 'pn02', 'pg02', 'dw01', 'dw01', N'妇幼保健院', 'ry01', N'张医生', 1, 0, 0, N'刘洋', N'居民身份证', '450103199507200048', '1995-07-20', 31, 'mz002', 'YCF0002', '13800000002', 'kx02',
        dateadd(day, -126, convert(varchar(10), getdate(), 23)), dateadd(day, 154, convert(varchar(10), getdate(), 23)), dateadd(day, -20, getdate()), 1, 0, 0, 0, 0, 0, 0,
        '450103', N'广西壮族自治区南宁市青秀区', '450103', N'广西壮族自治区南宁市青秀区', '450103', 'dw01', getdate())
insert into sj_ycf_jbqk (yhid, ycfid, dwid, tgjc_sc, tgjc_yqtz, tgjc_bmi, tgjc_mbtz, ckjc_ts, ar_xm, ar_nl, lxr, lxr_gx, lxr_lxdh, zt, last_modified) values
    ('yh01', 'pn01', 'dw01', 160, 55, 21.48, 69, 1, N'李军', 35, N'李军', N'丈夫', '13900000011', 0, getdate()),
    ('yh01', 'pn02', 'dw01', 158, 50, 20.03, 64, 1, N'陈刚', 32, N'陈刚', N'丈夫', '13900000012', 0, getdate())
insert into sj_fybj_grxx (yhid, grid, dwid, xm, xb, csrq, sfz_lx, sfz_hm, gj, mz, whcd, hkdz_dqid, hkdz_dqfhmc, jtzz_dqid, jtzz_dqfhmc, zt, last_modified) values
    ('yh01', 'pg01', 'dw01', N'赵敏', N'女', '1992-04-04', N'居民身份证', '450103199204040028', N'中国', N'汉族', N'本科', '450103', N'广西壮族自治区南宁市青秀区', '450103', N'广西壮族自治区南宁市青秀区', 0, getdate())
insert into sj_fybj_grxx_ar (yhid, grid, fn_grid, fn_gx, dwid, xm, xb, csrq, sfz_lx, sfz_hm, gj, mz, zt, last_modified) values
    ('yh01', 'pa01', 'pg01', N'妻子', 'dw01', N'李军', N'男', '1991-06-01', N'居民身份证', '450103199106010013', N'中国', N'汉族', 0, getdate())
insert into sj_fybj_kxx (yhid, kxxid, dwid, grid, kh, klx, patientid, zt, last_modified) values
    ('yh01', 'kx01', 'dw01', 'pg01', 'mz101', N'诊疗卡', 'p101', 0, getdate()),
    ('yh01', 'kx02', 'dw01', 'pg02', 'mz002', N'诊疗卡', 'p002', 0, getdate())
insert into sj_ycf_tgcl (yhid, clid, ycfid, datatype, clrq, clyyid, clyy, clysid, clys, tgjc_sc, tgjc_tz, tgjc_bmi, tgjc_tzzz, tgjc_xy1, tgjc_xy2, tgjc_gg, tgjc_fw, zt, last_modified) values
    ('yh01', 'cl0101', 'pn01', 'cqjc', dateadd(day, -28, getdate()), 'dw01', N'妇幼保健院', 'ry02', N'李护士', 160, 57.5, 22.46, 2.5, 110, 70, 13.5, 80, 0, getdate()),
    ('yh01', 'cl0102', 'pn01', 'cqjc', getdate(), 'dw01', N'妇幼保健院', 'ry02', N'李护士', 160, 59, 23.05, 1.5, 115, 75, 19, 84, 0, getdate())
insert into sj_fybj_yytz (yhid, yyid, daid, dwid, dyb, dybid, yyfl, yyrq, yyrq_sj, yd, gb, gq, zt, last_modified) values
    ('yh01', 'yt0101', 'pn01', 'dw01', 'sj_ycf_cqjc', 'cq0100', N'常规产检', convert(varchar(10), getdate(), 23), N'上午', 0, 0, 0, 0, getdate()),
    ('yh01', 'yt0201', 'pn02', 'dw01', 'sj_ycf_cqjc', 'cq0201', N'常规产检', dateadd(day, 14, convert(varchar(10), getdate(), 23)), N'上午', 0, 0, 0, 0, getdate()),
    ('yh01', 'yt0202', 'pn02', 'dw01', 'sj_ycf_cqjc', 'cq0201', N'常规产检', dateadd(day, 14, convert(varchar(10), getdate(), 23)), N'下午', 0, 0, 0, 0, getdate())
insert into sj_ycf_cqjc (yhid, sjid, ycfid, dwid, jcrq, zdrq, yz, yz2, sz, jccs, mzh, yszd, zdysid, zdys, zdksid, zdksmc, zdyyid, zdyy,
    tgjc_gg, tgjc_fw, tgjc_bmi, tgjc_tzzz, tgjc_xy1, tgjc_xy2, zt, last_modified) values
    ('yh01', 'cq0201', 'pn02', 'dw01', dateadd(day, -14, getdate()), dateadd(day, -14, getdate()), '16', 16, 1, 1, 'mz002', N'孕16周正常妊娠医疗保健',
        'ry01', N'张医生', 'ks01', N'产科', 'dw01', N'妇幼保健院', 14, 80, 20.83, 2, 112, 72, 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, dwid, daid, grid, dyb, dybid, mkid, jzkh, jzrq, jzlb, jzyyid, jzyy, jzksid, jzksmc, jzysid, jzys, zt, last_modified) values
    ('yh01', 'jz0201', 'dw01', 'pn02', 'pg02', 'sj_ycf_cqjc', 'cq0201', '204', 'mz002', dateadd(day, -14, getdate()), N'首次产检', 'dw01', N'妇幼保健院', 'ks01', N'产科', 'ry01', N'张医生', 0, getdate())
-- 孕20周检查项目提示
insert into dm_xtgl_zdlr (yhid, sjid, mc, mkid, mrx, num, xh, zdlr, zt) values
    ('yh01', 'zd2001', N'孕周检查提示', '204', 1, '20', 1, N'胎儿系统超声筛查(20-24周)', 0),
    ('yh01', 'zd2002', N'孕周检查提示', '204', 1, '20', 2, N'血常规、尿常规', 0)
-- 线上预约建档申请: swpn01 待受理, swpn02 已受理
insert into sj_fybj_yysw_wcbj (yhid, swid, dwid, csrq, hkdz_dqid, hkdz_dqfhmc, lxr_xm, ar_sfzh, mcyj, qr, qr_status, qr_rq, qrjd, zt, last_modified) values
    ('yh01', 'swpn01', 'dw01', '1996-05-05', '450103', N'广西壮族自治区南宁市青秀区', N'赵强', '450103199001010011', dateadd(day, -70, convert(varchar(10), getdate(), 23)), 0, null, null, 0, 0, getdate()),
    ('yh01', 'swpn02', 'dw01', '1994-02-02', '450102', N'广西壮族自治区南宁市兴宁区', N'孙伟', null, dateadd(day, -60, convert(varchar(10), getdate(), 23)), 1, N'受理', '2026-01-05', 1, 0, getdate())
GO
