-- 就诊: 门诊就诊记录、产后访视与产后康复、产前筛查与诊断、医生工作台、高危随访表, 及其所需的设置、权限和档案行
-- 设置: 109025 就诊记录连接HIS, 109041 就诊没有挂号时按病人从HIS取其挂号
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) select 'yh01', 'dw01', '109025', N'就诊记录连接HIS', 'true'
    where not exists (select 1 from dm_xtgl_bdcs where yhid = 'yh01' and dwid = 'dw01' and csdm = '109025')
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) select 'yh01', 'dw01', '109041', N'就诊没有挂号时从HIS取挂号', 'true'
    where not exists (select 1 from dm_xtgl_bdcs where yhid = 'yh01' and dwid = 'dw01' and csdm = '109041')
GO
-- 权限: 张医生(czy01); 李护士(czy02)只可删除产后访视和随访
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) select c.czyid, m.mkid, m.czfs from (
    select 'sj_ycf_jzjl' as mkid, 'add' as czfs union all select 'sj_ycf_jzjl', 'edit' union all select 'sj_ycf_jzjl', 'delete'
    union all select 'sj_ycf_cqjc', 'browse'
    union all select 'sj_ycf_chfs_cffs', 'add' union all select 'sj_ycf_chfs_cffs', 'delete' union all select 'sj_ycf_chfs_cffs', 'browse'
    union all select 'sj_ycf_chkfzl_zljh', 'permit' union all select 'sj_ycf_chkfzl_zljh', 'delete' union all select 'sj_ycf_chkfzl_zljl', 'permit'
    union all select 'sj_ycf_cscz', 'permit' union all select 'sj_ycf_cscz', 'delete' union all select 'sj_ycf_cscz', 'browse' union all select 'sj_ycf_cscz', 'total'
    union all select 'sj_ycf_sfb', 'add' union all select 'sj_ycf_sfb', 'edit' union all select 'sj_ycf_sfb', 'delete') m
    cross join (select 'czy01' as czyid) c
where not exists (select 1 from dm_xtgl_qxgl_czyqx q where q.czyid = c.czyid and q.mkid = m.mkid and q.czfs = m.czfs)
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) select 'czy02', m.mkid, 'delete' from (select 'sj_ycf_chfs_cffs' as mkid union all select 'sj_ycf_sfb') m
where not exists (select 1 from dm_xtgl_qxgl_czyqx q where q.czyid = 'czy02' and q.mkid = m.mkid and q.czfs = 'delete')
GO
-- 门诊就诊台账: 就诊记录及病人, zkh 为就诊卡号, dqid 为就诊单位所在地区
create view vw_ycf_mzjztz as
select jzjl.*, jzjl.jzkh as zkh, grxx.xm, grxx.xb, grxx.csrq, grxx.sfz_hm, grxx.hkdz_dqid, grxx.hkdz_dqfhmc, grxx.jtzz_dqid, grxx.jtzz_dqfhmc, dw.dqid
from sj_fybj_jzjl jzjl left join sj_fybj_grxx grxx on jzjl.grid = grxx.grid and jzjl.yhid = grxx.yhid
    left join dm_xtgl_dwdm dw on jzjl.jzyyid = dw.dwid
where jzjl.zt = 0
GO
-- 产后康复治疗计划: 计划及产妇, 康复诊断(sj_ycf_chkfzl)的日期与单位, 已治疗次数
create view vw_ycf_chkfzl_zljh as
select zljh.*, jbzl.xm, jbzl.ycfbh, jbzl.lxdh, kfzl.zdrq, kfzl.kfzl_state, kfzl.kfzl_zddwid, kfzl.kfzl_zddwmc,
    (select count(*) from sj_ycf_chkfzl_zljl zljl where zljl.jhid = zljh.jhid and zljl.yhid = zljh.yhid and zljl.zt = 0 and zljl.zl = 1) as yzlcs
from sj_ycf_chkfzl_zljh zljh left join sj_ycf_jbzl jbzl on zljh.ycfid = jbzl.ycfid and zljh.yhid = jbzl.yhid
    left join sj_ycf_chkfzl kfzl on zljh.ycfid = kfzl.ycfid and zljh.yhid = kfzl.yhid
where zljh.zt = 0
GO
-- 预约的检查清单: 清单各项及其医嘱名称、分类、地点
create view vw_fybj_yytz_yyqd as
select yyqd.*, yzdm.mc, yzdm.yzfl, yzdm.jcdd
from sj_fybj_yytz_yyqd yyqd left join dm_xtgl_yzdm yzdm on yyqd.yzid = yzdm.yzid and yyqd.yhid = yzdm.yhid
where yyqd.zt = 0
GO
-- 常用医嘱模板: 模板名 mbmc 下的医嘱, 作为医嘱表格的行(key 为临时编号)
create table dm_xtgl_cyyz (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dwid varchar(50),
    mbmc nvarchar(100),
    yzid varchar(50),
    sl int,
    xh int,
    primary key (yhid, sjid)
)
GO
create view vw_xtgl_cyyz as
select 'temp_' + cyyz.sjid as [key], cyyz.mbmc, cyyz.dwid, cyyz.yzid, yzdm.mc as yzmc, yzdm.yzfl, cyyz.sl, 0 as free, cyyz.xh
from dm_xtgl_cyyz cyyz inner join dm_xtgl_yzdm yzdm on cyyz.yzid = yzdm.yzid and cyyz.yhid = yzdm.yhid
GO
-- 产后访视台账: 产妇访视及档案、分娩, dqid 为访视单位所在地区
create view vw_ycf_chfstz as
select cffs.*, jbzl.ycfbh, jbzl.xm, jbzl.sfz_hm, jbzl.lxdh, jbzl.gwycf, jbzl.jd, jbzl.yc, jbzl.hkdz_dqid, jbzl.jtzz_dqid, jbzl.chxydz_dqid,
    fmdj.fmfs, fmdj.fmsj, fmdj.fmyz, fmdj.fmyz2, dw.dqid
from sj_ycf_chfs_cffs cffs inner join sj_ycf_jbzl jbzl on cffs.ycfid = jbzl.ycfid and cffs.yhid = jbzl.yhid
    left join sj_ycf_ck_fmdj fmdj on cffs.ckid = fmdj.ckid and cffs.yhid = fmdj.yhid
    left join dm_xtgl_dwdm dw on cffs.fsyyid = dw.dwid
where cffs.zt = 0
GO
-- 产前筛查与诊断: 记录及孕产妇, rq 为筛查日期, dqid 为筛查单位所在地区
create view vw_ycf_cscz as
select cscz.*, cscz.scrq as rq, jbzl.xm, jbzl.sfz_hm, jbzl.ycfbh, jbzl.lxdh, jbzl.hkdz_dqid, jbzl.jtzz_dqid, jbzl.gsd_dqid, dw.dqid
from sj_ycf_cscz cscz inner join sj_ycf_jbzl jbzl on cscz.ycfid = jbzl.ycfid and cscz.yhid = jbzl.yhid
    left join dm_xtgl_dwdm dw on cscz.dwid = dw.dwid
where cscz.zt = 0
GO
-- 综合查询: 另有最近一次未关闭的预约日期 last_yyrq
create view vw_ycf_cscz_zhcx as
select cscz.*, (select max(yytz.yyrq) from sj_fybj_yytz yytz where yytz.dyb = 'sj_ycf_cscz' and yytz.dybid = cscz.csid and yytz.yhid = cscz.yhid
    and yytz.zt = 0 and yytz.gb = 0 and yytz.gq = 0) as last_yyrq
from vw_ycf_cscz cscz
GO
-- 地区名称、单位名称
-- 产前筛查与诊断的报告单: cscz_dasy 档案首页(孕产妇及是否高危), 其余为其筛查(cqsc_…)或诊断(cqzd_…)记录, 新的在前
create procedure proc_cscz_bgd @yhid varchar(50), @ycfid varchar(50), @type varchar(20) as
if @type = 'cscz_dasy'
begin
    select ycfid, ycfbh, xm, csrq, nl, lxdh, sfz_hm, mcyj, ycq, yc, cc, hkdz_dqfhmc, hkdz_mx, jtzz_dqfhmc, jtzz_mx, jdyy, jdrq, gwycf
    from sj_ycf_jbzl where yhid = @yhid and ycfid = @ycfid
end
else
begin
    select cscz.*, jbzl.ycfbh, jbzl.xm, jbzl.csrq, jbzl.nl, jbzl.lxdh, jbzl.sfz_hm, jbzl.mcyj, jbzl.yc, jbzl.cc, jbzl.jtzz_dqfhmc, jbzl.jtzz_mx
    from sj_ycf_cscz cscz inner join sj_ycf_jbzl jbzl on cscz.ycfid = jbzl.ycfid and cscz.yhid = jbzl.yhid
    where cscz.yhid = @yhid and cscz.ycfid = @ycfid and cscz.zt = 0
        and cscz.zdlb = case when left(@type, 4) = 'cqsc' then N'产前筛查' else N'产前诊断' end
    order by cscz.scrq desc
end
GO
-- 产筛中心首页: type datatatol 本单位期间的筛查与诊断汇总, linechart 各月统计(早期筛查为采样孕周14周前),
-- tzxxdata 操作员的未读通知与消息, 其余为期间的筛查与诊断名单; 期间为 [@rq1, @rq2)
create procedure proc_ycf_cszx @type varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @ryid varchar(50) as
if @type = 'datatatol'
begin
    select
        (select count(*) from sj_ycf_cscz where zt = 0 and dwid = @dwid and zdlb = N'产前筛查' and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)) as cqsc_yy_zs,
        (select count(*) from sj_ycf_cscz where zt = 0 and dwid = @dwid and zdlb = N'产前筛查' and scjg = N'临界风险' and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)) as cqsc_yy_zs_ljfx,
        (select count(*) from sj_ycf_cscz where zt = 0 and dwid = @dwid and zdlb = N'产前筛查' and scjg = N'高风险' and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)) as cqsc_yy_zs_gfx,
        (select count(*) from sj_ycf_cscz where zt = 0 and dwid = @dwid and zdlb = N'产前诊断' and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)) as yy_sf_zs,
        (select count(*) from sj_ycf_cscz where zt = 0 and dwid = @dwid and zdlb = N'产前诊断' and scjg like N'%21-三体%' and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)) as yy_sf_21_zs,
        (select count(*) from sj_ycf_cscz where zt = 0 and dwid = @dwid and zdlb = N'产前诊断' and scjg like N'%18-三体%' and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)) as yy_sf_18_zs,
        (select count(*) from sj_ycf_cscz where zt = 0 and dwid = @dwid and zdlb = N'产前诊断' and scjg like '%NTD%' and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)) as yy_sf_ntd_zs,
        (select count(*) from sj_ycf_cscz where zt = 0 and dwid = @dwid and zdlb = N'产前诊断' and scjg like '%TZHZ%' and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)) as yy_sf_tzhz_zs
end
else if @type = 'linechart'
begin
    select month(scrq) as yf,
        sum(case when zdlb = N'产前筛查' then 1 else 0 end) as cqsc_zs,
        sum(case when zdlb = N'产前筛查' and cyyz2 < 14 then 1 else 0 end) as cqsc_1_zs,
        sum(case when zdlb = N'产前筛查' and cyyz2 >= 14 then 1 else 0 end) as cqsc_2_zs,
        sum(case when zdlb = N'产前筛查' and scjg = N'低风险' then 1 else 0 end) as cqsc_dfx_zs,
        sum(case when zdlb = N'产前筛查' and scjg = N'临界风险' then 1 else 0 end) as cqsc_ljfx_zs,
        sum(case when zdlb = N'产前筛查' and scjg = N'高风险' then 1 else 0 end) as cqsc_gfx_zs,
        sum(case when zdlb = N'产前诊断' then 1 else 0 end) as cqzd_zs,
        sum(case when zdlb = N'产前诊断' and scjg like N'%正常%' then 1 else 0 end) as cqzd_zc_zs,
        sum(case when zdlb = N'产前诊断' and scjg like N'%21-三体%' then 1 else 0 end) as cqzd_21_zs,
        sum(case when zdlb = N'产前诊断' and scjg like N'%18-三体%' then 1 else 0 end) as cqzd_18_zs,
        sum(case when zdlb = N'产前诊断' and scjg like '%NTD%' then 1 else 0 end) as cqzd_ntd_zs,
        sum(case when zdlb = N'产前诊断' and scjg like '%TZHZ%' then 1 else 0 end) as cqzd_tzhz_zs,
        (select count(*) from sj_ycf_sfb sfb where sfb.zt = 0 and sfb.sfyyid = @dwid and month(sfb.sfrq) = month(cscz.scrq) and year(sfb.sfrq) = year(cscz.scrq)) as cqzd_sf_zs
    from sj_ycf_cscz cscz
    where zt = 0 and dwid = @dwid and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)
    group by year(scrq), month(scrq)
    order by year(scrq), month(scrq)
end
else if @type = 'tzxxdata'
begin
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 and xxlx = 'tips' order by fsrq desc;
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 and xxlx = 'msg' order by fsrq desc
end
else
begin
    select csid, ycfid, ycfbh, xm, zdlb, scrq, scjg from vw_ycf_cscz
    where dwid = @dwid and (@rq1 = '' or scrq >= @rq1) and (@rq2 = '' or scrq < @rq2)
    order by scrq desc
end
GO
-- HIS中王芳(p091)、刘洋(p092)在刘医生处的产科门诊挂号
insert into sj_his_registerlist (RegisterId, PatientID, Number, Name, ContactID, BirtDay, PatientType, DepartmentsName, DoctorName, RegisterTime)
    values ('gh091', 'p091', 'mz091', N'王芳', '450103199204100026', '1992-04-10', N'门诊', N'产科', N'刘医生', getdate())
insert into sj_his_registerlist (RegisterId, PatientID, Number, Name, ContactID, BirtDay, PatientType, DepartmentsName, DoctorName, RegisterTime)
    values ('gh092', 'p092', 'mz092', N'刘洋', '450103199508080045', '1995-08-08', N'门诊', N'产科', N'刘医生', getdate())
GO
-- 医嘱目录、常用医嘱、ICD、诊断指导语、医疗服务项目
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, jcdd, zt) values ('yh01', 'yz91', 'dw01', N'血常规', N'化验', N'一楼检验科', 0)
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, jcdd, zt) values ('yh01', 'yz92', 'dw01', N'产科B超', N'影像', N'二楼超声室', 0)
insert into dm_xtgl_yysdqd (yhid, sjid, dwid, yyfl, sd, kssd, jssd, yzid, bzsm) values ('yh01', 'qd91', 'dw01', N'常规就诊', N'孕', 20, 27, 'yz91', N'空腹')
insert into dm_xtgl_cyyz (yhid, sjid, dwid, mbmc, yzid, sl, xh) values ('yh01', 'my91', 'dw01', N'孕20周产前检查', 'yz91', 1, 1)
insert into dm_xtgl_cyyz (yhid, sjid, dwid, mbmc, yzid, sl, xh) values ('yh01', 'my92', 'dw01', N'孕20周产前检查', 'yz92', 1, 2)
insert into dm_xtgl_icd (yhid, dm, lb, leaf, mc) values ('yh01', '0121030519439', N'Z34', 1, N'正常妊娠医疗保健')
insert into dm_xtgl_zdlr (yhid, sjid, mc, mkid, mrx, num, xh, yz, zdlr, zt) values ('yh01', 'zd92', N'产后健康指导', '204', 1, null, 1, 1, N'母乳喂养指导', 0)
insert into dm_xtgl_zdlr (yhid, sjid, mc, mkid, mrx, num, xh, yz, zdlr, zt) values ('yh01', 'zd93', N'产后健康指导', '204', 1, null, 2, 1, N'产后42天到医院复查', 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc) values ('yh01', 'fw91', N'盆底肌电刺激')
insert into dm_xtgl_ylfwxm (yhid, dm, mc) values ('yh01', 'fw92', N'产后康复操')
GO
-- 孕妇王芳(gr91/ycf91, 孕20周, 高危; HIS的门诊病人p091): 就诊记录 jz91(就诊中, 可删除)、jz92(已有已缴费的医嘱及处方)、
-- jz93(产前检查 cq93 生成, 有体格检查、预约及检查清单、外院报告)、jz97(常规就诊, 尚无预约)
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, hkdz_dqid, hkdz_dqfhmc, jtzz_dqid, jtzz_dqfhmc, dwid, zt, last_modified)
    values ('yh01', 'gr91', N'王芳', N'女', N'居民身份证', '450103199204100026', '1992-04-10', '450103', N'广西壮族自治区南宁市青秀区', '450103', N'广西壮族自治区南宁市青秀区', 'dw01', 0, getdate())
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, kh, xm, sfz_hm, csrq, nl, lxdh, yc, cc, mcyj, ycq, jdrq, jdyy, jdyyid, dwid, gsdwid,
        hkdz_dqid, hkdz_dqfhmc, jtzz_dqid, jtzz_dqfhmc, gsd_dqid, jd, ja, ckdj, gwycf, zt, last_modified)
    values ('yh01', 'ycf91', 'gr91', '2409010001', 'K9101', N'王芳', '450103199204100026', '1992-04-10', 34, '13800000001', 1, 0,
        dateadd(day, -140, getdate()), dateadd(day, 140, getdate()), dateadd(day, -84, getdate()), N'妇幼保健院', 'dw01', 'dw01', 'dw01',
        '450103', N'广西壮族自治区南宁市青秀区', '450103', N'广西壮族自治区南宁市青秀区', '450103', 1, 0, 0, 1, 0, getdate())
insert into sj_ycf_jbqk (yhid, ycfid, dwid, tgjc_sc, tgjc_yqtz, zt, last_modified) values ('yh01', 'ycf91', 'dw01', 160, 52, 0, getdate())
insert into sj_ycf_stqk (yhid, ycfid, dwid, tgjc_xin, tgjc_gan, tgjc_rt, zt, last_modified) values ('yh01', 'ycf91', 'dw01', N'心律齐', N'未见异常', N'凸', 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzdh, jzkh, jzrq, jzlb, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid,
        zdys, zdysid, zdksid, zdksmc, zssm, bssm, cbzd, process, wxyz, wxcf, zt, last_modified)
    values ('yh01', 'jz91', 'gr91', 'ycf91', 'dw01', 'sj_fybj_grxx', 'gr91', '204', '2040101000001', 'K9101', dateadd(day, -1, getdate()), N'普通就诊',
        N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 'ks01', N'产科', N'头晕两天', N'无', N'正常妊娠医疗保健', N'就诊中', 1, 1, 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzdh, jzkh, jzrq, jzlb, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid,
        zdys, zdysid, zdksid, zdksmc, zssm, bssm, cbzd, process, wxyz, wxcf, zt, last_modified)
    values ('yh01', 'jz92', 'gr91', 'ycf91', 'dw01', 'sj_fybj_grxx', 'gr91', '204', '2040101000002', 'K9101', dateadd(day, -2, getdate()), N'普通就诊',
        N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 'ks01', N'产科', N'腹痛', N'无', N'正常妊娠医疗保健', N'就诊中', 0, 0, 0, getdate())
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, dwid, lrr, lrrid, lrsj, dy, zt, last_modified)
    values ('yh01', 'yj92', 'jz92', 'yz91', N'血常规', N'化验', '204010100000201', 1, 0, 1, N'已缴费', 'dw01', N'张医生', 'ry01', dateadd(day, -2, getdate()), 0, 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzdh, jzkh, jzrq, jzlb, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid,
        zdys, zdysid, zdksid, zdksmc, zssm, bssm, cbzd, process, wxyz, wxcf, zt, last_modified)
    values ('yh01', 'jz97', 'gr91', 'ycf91', 'dw01', 'sj_fybj_jzjl', 'jz97', '204', '2040101000007', 'K9101', dateadd(day, -3, getdate()), N'普通就诊',
        N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 'ks01', N'产科', N'咳嗽', N'无', N'正常妊娠医疗保健', N'已完成', 1, 1, 0, getdate())
insert into sj_fybj_yzjl_cfd (yhid, cfid, jzid, cfdh, cflx, zd, cfys, cfrq, zt) values ('yh01', 'cf92', 'jz92', 'CF9201', N'普通', N'妊娠期贫血', N'张医生', dateadd(day, -2, getdate()), 0)
insert into sj_fybj_yzjl_cfd_mx (yhid, sjid, cfid, yplx, ypmc, gg, sl, dw, yfyl) values ('yh01', 'cm92', 'cf92', N'西药', N'多糖铁复合物胶囊', N'150mg*10粒', 2, N'盒', N'口服 150mg 每日一次')
insert into sj_ycf_cqjc (yhid, sjid, ycfid, dwid, jcrq, sz, yz, yz2, yszd, bjzd, zdrq, zdys, zdysid, zdyy, zdyyid, zdksid, zdksmc, mzh, ghid, zt, last_modified)
    values ('yh01', 'cq93', 'ycf91', 'dw01', dateadd(day, -28, getdate()), 1, '16', 16, N'孕16周正常妊娠医疗保健', N'注意休息', dateadd(day, -28, getdate()),
        N'张医生', 'ry01', N'妇幼保健院', 'dw01', 'ks01', N'产科', 'K9101', 'gh093', 0, getdate())
insert into sj_ycf_cqjc_teqk (yhid, sjid, ycfid, dwid, dyb, dybid, tx, td, xl, zt, last_modified)
    values ('yh01', 'te93', 'ycf91', 'dw01', 'sj_ycf_cqjc', 'cq93', N'头位', N'左', '140', 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzdh, jzkh, ghid, jzrq, jzlb, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid,
        zdys, zdysid, zdksid, zdksmc, zssm, bssm, cbzd, zdjl, process, wxyz, wxcf, zt, last_modified)
    values ('yh01', 'jz93', 'gr91', 'ycf91', 'dw01', 'sj_ycf_cqjc', 'cq93', '204', '2040101000003', 'K9101', 'gh093', dateadd(day, -28, getdate()), N'首次产检',
        N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 'ks01', N'产科', N'孕16周正常妊娠医疗保健', N'无', N'正常妊娠医疗保健',
        N'孕16周正常妊娠医疗保健', N'已完成', 1, 1, 0, getdate())
insert into sj_ycf_tgcl (yhid, clid, ycfid, ghid, clrq, clyy, clyyid, clys, clysid, tgjc_tz, tgjc_sc, tgjc_xy1, tgjc_xy2, tgjc_xl, datatype, zt, last_modified)
    values ('yh01', 'tg93', 'ycf91', 'gh093', dateadd(day, -28, getdate()), N'妇幼保健院', 'dw01', N'张医生', 'ry01', 56, 160, 110, 70, 80, 'cqjc', 0, getdate())
insert into sj_fybj_yytz (yhid, yyid, daid, dwid, dyb, dybid, yyfl, yyrq, yyrq_sj, yyrq_xqi, yd, gb, gq, send, xxtx, zt, last_modified)
    values ('yh01', 'yy93', 'ycf91', 'dw01', 'sj_ycf_cqjc', 'cq93', N'常规产检', dateadd(day, 7, getdate()), N'上午', 1, 0, 0, 0, 0, 1, 0, getdate())
insert into sj_fybj_yytz_yyqd (yhid, sjid, yyid, yzid, bzsm, dwid, zt) values ('yh01', 'yq93', 'yy93', 'yz92', N'需憋尿', 'dw01', 0)
insert into sj_fybj_jzjl_wybg (yhid, sjid, jzid, grid, daid, bgmc, bglx, bgjg, scys, scysid, scyy, scyyid, scrq, dwid, zt, last_modified)
    values ('yh01', 'wb93', 'jz93', 'gr91', 'ycf91', N'唐氏筛查', N'化验', N'低风险', N'张医生', 'ry01', N'妇幼保健院', 'dw01', dateadd(day, -28, getdate()), 'dw01', 0, getdate())
GO
-- 王芳的高危专案 gw91(两项因素), 产前筛查 cs91(低风险, 外院报告 wb93, 就诊记录 jz98)、cs93(可删除, jz99), 产前诊断 cs92(正常核型),
-- 高危随访 sf91(2小时前)
insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, dwid, gldwid, gldwmc, gwjdrq, gwjdys, gwjdysid, gwjdyy, gwjdyyid, gwjdyz, yzdw, gwjb, topcolor, gwqz, gwja, gwzg, zt, last_modified)
    values ('yh01', 'gw91', 'ycf91', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -28, getdate()), N'张医生', 'ry01', N'妇幼保健院', 'dw01', '16', N'周', N'较高风险', 'orange', 0, 0, 0, 0, getdate())
insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, ysid, gwys, gwlb, fxrq, fxyz, fxyz2, fxyzdw, zg, dwid, zt, last_modified)
    values ('yh01', 'ys911', 'gw91', '60301', N'乙型病毒性肝炎', 'orange', dateadd(day, -28, getdate()), '16', 16, N'周', 0, 'dw01', 0, getdate())
insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, ysid, gwys, gwlb, fxrq, fxyz, fxyz2, fxyzdw, zg, dwid, zt, last_modified)
    values ('yh01', 'ys912', 'gw91', '201', N'妊娠期高血压', 'red', dateadd(day, -7, getdate()), '19', 19, N'周', 0, 'dw01', 0, getdate())
insert into sj_ycf_cscz (yhid, csid, ycfid, jzid, dwid, dyb, dybid, zdlb, scbh, scrq, scsd, cyyz, cyyz2, fxl_21_v, fxl_21_jg, scjg, lcjy, jcyy, jcyyid, bgrq, zt, last_modified)
    values ('yh01', 'cs91', 'ycf91', 'jz98', 'dw01', 'sj_fybj_jzjl_wybg', 'wb93', N'产前筛查', '20926111612001234', dateadd(day, -28, getdate()), N'孕16周', '16', 16,
        '1:2000', N'低风险', N'低风险', N'定期产检', N'妇幼保健院', 'dw01', dateadd(day, -28, getdate()), 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzdh, jzkh, jzrq, jzlb, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid,
        zdys, zdysid, zdksid, zdksmc, zssm, bssm, cbzd, zdjl, process, wxyz, wxcf, zt, last_modified)
    values ('yh01', 'jz98', 'gr91', 'ycf91', 'dw01', 'sj_ycf_cscz_cs', 'cs91', '204', '2040101000008', 'K9101', dateadd(day, -28, getdate()), N'产前筛查',
        N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 'ks01', N'产科', N'产前筛查', N'未询问', N'产前筛查 NOS', N'定期产检', N'已完成', 1, 1, 0, getdate())
insert into sj_ycf_cscz (yhid, csid, ycfid, dwid, zdlb, scbh, scrq, cqzd_yy, cqzd_zdfs, rstzs, scjg, lcjy, jcyy, jcyyid, bgrq, zt, last_modified)
    values ('yh01', 'cs92', 'ycf91', 'dw01', N'产前诊断', '20926111912005678', dateadd(day, -7, getdate()), N'高龄', N'羊膜腔穿刺', '46,XX', N'正常核型', N'定期产检',
        N'妇幼保健院', 'dw01', dateadd(day, -7, getdate()), 0, getdate())
insert into sj_ycf_cscz (yhid, csid, ycfid, jzid, dwid, zdlb, scbh, scrq, scjg, jcyyid, zt, last_modified)
    values ('yh01', 'cs93', 'ycf91', 'jz99', 'dw01', N'产前筛查', '20926120112009999', dateadd(day, -5, getdate()), N'低风险', 'dw01', 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzkh, jzrq, jzlb, jzyyid, jzksid, jzysid, process, zt, last_modified)
    values ('yh01', 'jz99', 'gr91', 'ycf91', 'dw01', 'sj_ycf_cscz_cs', 'cs93', '204', 'K9101', dateadd(day, -5, getdate()), N'产前筛查', 'dw01', 'ks01', 'ry01', N'已完成', 0, getdate())
insert into sj_ycf_sfb (yhid, sjid, ycfid, dwid, dyb, dybid, sfrq, yz, yz2, sffs, sfsm, sfyy, sfyyid, sfys, sfysid, zt, last_modified)
    values ('yh01', 'sf91', 'ycf91', 'dw01', 'sj_ycf_jbzl', 'ycf91', dateadd(hour, -2, getdate()), '20', 20, N'电话', N'血压平稳', N'妇幼保健院', 'dw01', N'张医生', 'ry01', 0, getdate())
GO
-- 产妇刘洋(gr92/ycf92, HIS的门诊病人p092): 46天前分娩(ck92)两名新生儿 et921、et922, 已出院, 有产后访视 fs92(就诊记录 jz95) 及产后康复诊断
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, dwid, zt, last_modified)
    values ('yh01', 'gr92', N'刘洋', N'女', N'居民身份证', '450103199508080045', '1995-08-08', 'dw01', 0, getdate())
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, kh, xm, sfz_hm, csrq, nl, lxdh, yc, cc, mcyj, jdrq, jdyyid, dwid, gsdwid,
        hkdz_dqid, jtzz_dqid, jd, ja, ckdj, ckdj_fmrq, gwycf, zt, last_modified)
    values ('yh01', 'ycf92', 'gr92', '2409010002', 'K9201', N'刘洋', '450103199508080045', '1995-08-08', 31, '13800000002', 1, 1,
        dateadd(day, -322, getdate()), dateadd(day, -250, getdate()), 'dw01', 'dw01', 'dw01', '450103', '450103', 1, 0, 1, dateadd(day, -46, getdate()), 0, 0, getdate())
insert into sj_ycf_jbqk (yhid, ycfid, dwid, zt, last_modified) values ('yh01', 'ycf92', 'dw01', 0, getdate())
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, jzkh, patientid, ryrq, fmrq, fmdj, cy, cy_rq, ryksid, ryksmc, zt, last_modified)
    values ('yh01', 'ck92', 'ycf92', 'gr92', 'dw01', 'K9201', 'p092', dateadd(day, -47, getdate()), dateadd(day, -46, getdate()), 1, 1, dateadd(day, -43, getdate()),
        'ks01', N'产科', 0, getdate())
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, dwid, fmsj, fmfs, fmyz, fmyz2, hyqk, gjls, zt, last_modified)
    values ('yh01', 'ck92', 'gr92', 'dw01', dateadd(day, -46, getdate()), N'顺产', '39+2', 39, N'完整', N'无', 0, getdate())
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, cssj, tz, zt, last_modified) values ('yh01', 'et921', 'ck92', N'刘洋之子一', N'男', dateadd(day, -46, getdate()), 3200, 0, getdate())
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, cssj, tz, zt, last_modified) values ('yh01', 'et922', 'ck92', N'刘洋之子二', N'男', dateadd(day, -46, getdate()), 3000, 0, getdate())
insert into sj_ycf_chfs_cffs (yhid, fsid, ycfid, grid, ckid, dwid, sfrq, sfsd, sffs, tw, xy1, xy2, gg, bqzd, yszd, fsyy, fsyyid, fsys, fsysid, zz, ch42, zt, last_modified)
    values ('yh01', 'fs92', 'ycf92', 'gr92', 'ck92', 'dw01', dateadd(day, -39, getdate()), '7', N'复诊', 36.6, 115, 75, 255, N'产后医疗照顾和检查', N'母乳喂养指导',
        N'妇幼保健院', 'dw01', N'张医生', 'ry01', 0, 0, 0, getdate())
insert into sj_et_xse_chfs (yhid, fsid, etid, mq_fsid, mq_daid, mq_grid, mq_ckid, dwid, sfrq, csts, tz, hd, qx, ms, wyfs, fsyy, fsyyid, fsys, fsysid, zz, zt, last_modified)
    values ('yh01', 'xf921', 'et921', 'fs92', 'ycf92', 'gr92', 'ck92', 'dw01', dateadd(day, -39, getdate()), 7, 3300, N'无黄疸', N'正常', N'红润', N'母乳喂养', N'妇幼保健院', 'dw01', N'张医生', 'ry01', 0, 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzdh, jzkh, jzrq, jzlb, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid,
        zdys, zdysid, zdksid, zdksmc, zssm, bssm, cbzd, zdjl, process, wxyz, wxcf, zt, last_modified)
    values ('yh01', 'jz95', 'gr92', 'ycf92', 'dw01', 'sj_ycf_chfs_cffs', 'fs92', '204', '2040101000005', 'K9201', dateadd(day, -39, getdate()), N'产后复诊',
        N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 'ks01', N'产科', N'产后7天产后医疗照顾和检查', N'无', N'产后医疗照顾和检查',
        N'母乳喂养指导', N'已完成', 1, 1, 0, getdate())
insert into sj_ycf_chkfzl (yhid, ycfid, dwid, zdrq, kfzl, kfzl_state, kfzl_zddwid, kfzl_zddwmc, kfzl_zdys, kfzl_zdysid, kfzl_zd_dyb, kfzl_zd_dybid, kfzl_js, zt, last_modified)
    values ('yh01', 'ycf92', 'dw01', dateadd(day, -39, getdate()), 1, N'需要治疗', 'dw01', N'妇幼保健院', N'张医生', 'ry01', 'sj_fybj_jzjl', 'jz95', 0, 0, getdate())
GO
-- 产妇陈静(gr94/ycf94): 30天前分娩, 有产后访视 fs94(就诊记录 jz96, 新生儿访视 xf94);
-- 产后康复: 计划 jh91(2次, 已治疗1次 zl91)、jh92(尚无治疗)、jh93(已完成治疗待评估)
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, dwid, zt, last_modified)
    values ('yh01', 'gr94', N'陈静', N'女', N'居民身份证', '450102199012120060', '1990-12-12', 'dw01', 0, getdate())
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, kh, xm, sfz_hm, csrq, nl, lxdh, mcyj, jdyyid, dwid, gsdwid, jd, ja, ckdj, ckdj_fmrq, gwycf, zt, last_modified)
    values ('yh01', 'ycf94', 'gr94', '2409010004', 'K9401', N'陈静', '450102199012120060', '1990-12-12', 36, '13800000003',
        dateadd(day, -310, getdate()), 'dw01', 'dw01', 'dw01', 1, 0, 1, dateadd(day, -30, getdate()), 0, 0, getdate())
insert into sj_ycf_jbqk (yhid, ycfid, dwid, zt, last_modified) values ('yh01', 'ycf94', 'dw01', 0, getdate())
insert into sj_ycf_chkfzl (yhid, ycfid, dwid, zdrq, kfzl, kfzl_state, kfzl_zddwid, kfzl_zddwmc, kfzl_zdys, kfzl_zdysid, kfzl_js, zt, last_modified)
    values ('yh01', 'ycf94', 'dw01', dateadd(day, -20, getdate()), 1, N'需要治疗', 'dw01', N'妇幼保健院', N'张医生', 'ry01', 0, 0, getdate())
insert into sj_ycf_chkfzl_zljh (yhid, jhid, ycfid, dwid, jhrq, title, kfzlxm, zlcs, kfys, kfysid, zlksid, zlksmc, zlwc, zt, last_modified)
    values ('yh01', 'jh91', 'ycf94', 'dw01', dateadd(day, -20, getdate()), N'盆底康复治疗', 'fw91', 2, N'张医生', 'ry01', 'ks01', N'产科', 0, 0, getdate())
insert into sj_ycf_chkfzl_zljl (yhid, sjid, jhid, ycfid, dwid, zlrq, zlxm_id, zlxm_mc, zllr, brqk, zl, zl_state, zlksid, zlksmc, zlr, zlrid, jlr, jlrid, zt, last_modified)
    values ('yh01', 'zl91', 'jh91', 'ycf94', 'dw01', dateadd(day, -10, getdate()), 'fw91', N'盆底肌电刺激', N'治疗30分钟', N'未发现有异常情况', 1, N'完成治疗',
        'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 0, getdate())
insert into sj_ycf_chkfzl_zljh (yhid, jhid, ycfid, dwid, jhrq, title, kfzlxm, zlcs, kfys, kfysid, zlksid, zlksmc, zlwc, zt, last_modified)
    values ('yh01', 'jh92', 'ycf94', 'dw01', dateadd(day, -5, getdate()), N'产后康复操', 'fw92', 3, N'张医生', 'ry01', 'ks01', N'产科', 0, 0, getdate())
insert into sj_ycf_chkfzl_zljh (yhid, jhid, ycfid, dwid, jhrq, title, kfzlxm, zlcs, kfys, kfysid, zlksid, zlksmc, zlwc, zlwc_sj, zt, last_modified)
    values ('yh01', 'jh93', 'ycf94', 'dw01', dateadd(day, -20, getdate()), N'腹直肌修复', 'fw92', 1, N'张医生', 'ry01', 'ks01', N'产科', 1, dateadd(day, -2, getdate()), 0, getdate())
GO
insert into sj_ycf_chfs_cffs (yhid, fsid, ycfid, grid, ckid, dwid, sfrq, sfsd, sffs, bqzd, yszd, fsyy, fsyyid, fsys, fsysid, zz, ch42, zt, last_modified)
    values ('yh01', 'fs94', 'ycf94', 'gr94', 'ck94', 'dw01', dateadd(day, -20, getdate()), '10', N'复诊', N'产后医疗照顾和检查', N'母乳喂养指导',
        N'妇幼保健院', 'dw01', N'张医生', 'ry01', 0, 0, 0, getdate())
insert into sj_et_xse_chfs (yhid, fsid, etid, mq_fsid, mq_daid, mq_grid, mq_ckid, dwid, sfrq, csts, tz, hd, qx, ms, wyfs, fsyy, fsyyid, fsys, fsysid, zz, zt, last_modified)
    values ('yh01', 'xf94', 'et941', 'fs94', 'ycf94', 'gr94', 'ck94', 'dw01', dateadd(day, -20, getdate()), 10, 3500, N'无黄疸', N'正常', N'红润', N'母乳喂养',
        N'妇幼保健院', 'dw01', N'张医生', 'ry01', 0, 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzdh, jzkh, jzrq, jzlb, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid,
        zdys, zdysid, zdksid, zdksmc, zssm, bssm, cbzd, zdjl, process, wxyz, wxcf, zt, last_modified)
    values ('yh01', 'jz96', 'gr94', 'ycf94', 'dw01', 'sj_ycf_chfs_cffs', 'fs94', '204', '2040101000006', 'K9401', dateadd(day, -20, getdate()), N'产后复诊',
        N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 'ks01', N'产科', N'产后10天产后医疗照顾和检查', N'无', N'产后医疗照顾和检查',
        N'母乳喂养指导', N'已完成', 1, 1, 0, getdate())
GO
