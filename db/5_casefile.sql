-- 孕产妇档案(MaternalBasicInfo): 建档、病史询问、三病筛查、检索、结案、门诊病历; 其表、视图、过程、参数与起始数据
-- 婚检孕优(婚前、孕前检查)的个人资料: 建档后回写围产档案号(ycfid), 住院后回写住院号(ckid)
create table sj_hjyy_jbzl (
    yhid varchar(50) not null,
    hjid varchar(50) not null,
    xm nvarchar(50),
    sfz_hm varchar(18),
    jcrq datetime,
    ycfid varchar(50),
    ckid varchar(50),
    zt int,
    last_modified datetime,
    primary key (yhid, hjid)
)
GO
-- 围产保健台账(检索): 未删除的档案, 居住地区 dqid 为其归属地
create view vw_ycf_wcbjtz as
select jbzl.*, jbzl.gsd_dqid as dqid
from sj_ycf_jbzl jbzl
where jbzl.zt = 0
GO
-- 门诊病历: 档案@ycfid 的一部分@type —— 档案首页(连同丈夫) mzbl_dasy, 基本情况(连同月经、孕产史) mzbl_jbqk,
-- 产前检查(连同其体格测量) mzbl_cqjc, 就诊记录 mzbl_jzjl, 产后访视 mzbl_chfs, 产前筛查 mzbl_sjgy, 高危随访 mzbl_sfdj,
-- 康复治疗计划 mzbl_kfzl, 特殊情况 mzbl_tsqk; 其他类型没有行
create procedure proc_ycf_mzbl @yhid varchar(50), @ycfid varchar(50), @type varchar(20) as
if @type = 'mzbl_dasy'
begin
    select jbzl.*, jbqk.ar_xm, jbqk.ar_nl, jbqk.ar_sfzh, jbqk.ar_lxdh, jbqk.ar_zy, jbqk.ar_gzdw, jbqk.lxr, jbqk.lxr_gx, jbqk.lxr_lxdh
    from sj_ycf_jbzl jbzl left join sj_ycf_jbqk jbqk on jbqk.ycfid = jbzl.ycfid and jbqk.yhid = jbzl.yhid
    where jbzl.yhid = @yhid and jbzl.ycfid = @ycfid
end
else if @type = 'mzbl_jbqk'
begin
    select jbqk.*, grxx.yjs_cc, grxx.yjs_jq, grxx.yjs_zq, grxx.yjs_l, grxx.yjs_tj, grxx.ycs_yc, grxx.ycs_cc, grxx.ycs_zrlc, grxx.ycs_rglc, grxx.bs_grs
    from sj_ycf_jbzl jbzl
        left join sj_ycf_jbqk jbqk on jbqk.ycfid = jbzl.ycfid and jbqk.yhid = jbzl.yhid
        left join sj_fybj_grxx grxx on grxx.grid = jbzl.grid and grxx.yhid = jbzl.yhid
    where jbzl.yhid = @yhid and jbzl.ycfid = @ycfid
end
else if @type = 'mzbl_cqjc'
begin
    select cqjc.sjid, cqjc.jcrq, cqjc.yz, cqjc.zs, cqjc.yszd, cqjc.zdys, cqjc.zdyy, cqjc.yyrq,
        tgcl.tgjc_tz, tgcl.tgjc_xy1, tgcl.tgjc_xy2, tgcl.tgjc_gg, tgcl.tgjc_fw
    from sj_ycf_cqjc cqjc left join sj_ycf_tgcl tgcl on tgcl.clid = cqjc.tgjc_clid and tgcl.yhid = cqjc.yhid
    where cqjc.yhid = @yhid and cqjc.ycfid = @ycfid and cqjc.zt = 0
    order by cqjc.jcrq
end
else if @type = 'mzbl_jzjl'
begin
    select jzid, dyb, dybid, jzrq, jzyy, jzys, jzksmc, zssm, cbzd
    from sj_fybj_jzjl where yhid = @yhid and daid = @ycfid and zt = 0
    order by jzrq
end
else if @type = 'mzbl_chfs'
begin
    select * from sj_ycf_chfs_cffs where yhid = @yhid and ycfid = @ycfid and zt = 0 order by sfrq
end
else if @type = 'mzbl_sjgy'
begin
    select * from sj_ycf_cscz where yhid = @yhid and ycfid = @ycfid and zt = 0 order by cysj
end
else if @type = 'mzbl_sfdj'
begin
    select sfb.* from sj_ycf_gwycf_sfb sfb inner join sj_ycf_gwycf gwycf on gwycf.gwycfid = sfb.gwycfid and gwycf.yhid = sfb.yhid
    where sfb.yhid = @yhid and gwycf.ycfid = @ycfid and sfb.zt = 0 and gwycf.zt = 0
    order by sfb.sfrq
end
else if @type = 'mzbl_kfzl'
begin
    select * from sj_ycf_chkfzl_zljh where yhid = @yhid and ycfid = @ycfid and zt = 0 order by jhrq
end
else if @type = 'mzbl_tsqk'
begin
    select * from sj_fybj_tsqkdj where yhid = @yhid and daid = @ycfid and zt = 0 order by djrq
end
else
begin
    select @ycfid as ycfid where 1 = 0
end
GO

-- 起始数据 --
-- 参数: 围产卡类型 204001(卡表 sj_fybj_kxx 的 klx), 建档时从 HIS 取门诊号 109040, 建档发放母子健康手册 204010
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) values ('yh01', 'dw01', '204001', N'围产保健卡类型', N'围产保健卡')
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) values ('yh01', 'dw01', '109040', N'建档时从HIS取门诊号', 'True')
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) values ('yh01', 'dw01', '204010', N'建档发放母子健康手册', 'True')
-- 地区: 青秀区的新竹街道(乡级)
insert into dm_xtgl_xzdq (yhid, dqid, sjdqid, arrdqid, dqfhmc, dqmc, xzjb) select 'yh01', '450103001', '450103', '450000,450100,450103,450103001', N'广西壮族自治区南宁市青秀区新竹街道', N'新竹街道', 5
where not exists (select 1 from dm_xtgl_xzdq where yhid='yh01' and dqid='450103001')
-- 权限: 张医生(czy01)建档; 修改(edit)由 5_caseparts.sql 授予 czy01、czy02
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) select 'czy01', 'sj_ycf_jbzl', 'add'
where not exists (select 1 from dm_xtgl_qxgl_czyqx where czyid = 'czy01' and mkid = 'sj_ycf_jbzl' and czfs = 'add')
-- 病史询问: 疾病(ICD)与过敏源(字典)
insert into dm_xtgl_icd (yhid, dm, lb, mc) select 'yh01', 'I10.x01', N'循环系统', N'高血压' where not exists (select 1 from dm_xtgl_icd where yhid='yh01' and dm='I10.x01')
insert into dm_xtgl_icd (yhid, dm, lb, mc) select 'yh01', 'E14.901', N'内分泌', N'糖尿病' where not exists (select 1 from dm_xtgl_icd where yhid='yh01' and dm='E14.901')
insert into dm_xtgl_zdxm (yhid, dm, dm_f, mc, zysx) select 'yh01', 'gm11', 'gmy', N'青霉素', N'禁用青霉素类' where not exists (select 1 from dm_xtgl_zdxm where yhid='yh01' and dm='gm11')
-- 母子健康手册的库存: 先发有效期早的一批 kc12
insert into sj_wz_kcb (yhid, kcid, mkid, wzmc, ph, kcdwid, kczt, kcsl, yxq, last_modified) values
    ('yh01', 'kc11', '211', N'母子健康手册', '2026B', 'dw01', N'存量', 20, dateadd(day, 365, getdate()), getdate()),
    ('yh01', 'kc12', '211', N'母子健康手册', '2026A', 'dw01', N'存量', 5, dateadd(day, 90, getdate()), getdate())
GO
-- 覃燕: 将在本院建档; 其孕前检查 hj11(建档后回写档案号), 昨天在陆医生的 HIS 门诊挂号(病人号 p11, 门诊号 mz11)
insert into sj_hjyy_jbzl (yhid, hjid, xm, sfz_hm, jcrq, zt, last_modified) values ('yh01', 'hj11', N'覃燕', '450103199605120021', dateadd(day, -120, getdate()), 0, dateadd(day, -120, getdate()))
insert into sj_his_registerlist (RegisterId, PatientID, Number, Name, ContactID, BirtDay, PhoneNumber, PatientType, DepartmentsName, DoctorName, RegisterTime)
    values ('gh11', 'p11', 'mz11', N'覃燕', '450103199605120021', '1996-05-12', '13900000011', N'门诊', N'产科', N'陆医生', dateadd(day, -1, getdate()))
-- 蓝梅: 上一孕的档案 yc11 预产期已过半年仍未结案(再次建档时自动结案)
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, dwid, zt, last_modified) values ('yh01', 'gr11', N'蓝梅', N'女', N'居民身份证', '450103199003140025', '1990-03-14', 'dw01', 0, dateadd(day, -450, getdate()))
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, sfz_lx, sfz_hm, csrq, nl, lxdh, kh, ycfbh, mcyj, ycq, jdrq, jdyz, yc, cc, jd, ja, zt, dwid, jdyyid, jdyy, jdysid, jdys,
    hkdz_dqid, jtzz_dqid, gsd_dqid, gsdwid, last_modified)
    values ('yh01', 'yc11', 'gr11', N'蓝梅', N'居民身份证', '450103199003140025', '1990-03-14', 34, '13900000012', 'K11', '11', dateadd(day, -480, getdate()), dateadd(day, -200, getdate()),
    dateadd(day, -400, getdate()), '11', 1, 0, 1, 0, 0, 'dw01', 'dw01', N'妇幼保健院', 'ry01', N'张医生', '450103', '450103', '450103', 'dw01', dateadd(day, -400, getdate()))
insert into sj_ycf_jbqk (yhid, ycfid, dwid, zt, last_modified) values ('yh01', 'yc11', 'dw01', 0, dateadd(day, -400, getdate()))
-- 梁芳的线上建档申请 sw11(带月经史、孕产史, 待受理)
insert into sj_fybj_yysw_wcbj (yhid, swid, dwid, jdyyid, lxr_xm, mcyj, yjs_cc, yjs_jq, yjs_zq, yjs_l, ycs_zrlc, ycs_rglc, qr, zt, last_modified)
    values ('yh01', 'sw11', 'dw01', 'dw01', N'梁芳', dateadd(day, -70, getdate()), 12, '5', '30', N'多', 1, 0, 0, 0, dateadd(day, -2, getdate()))
GO
-- 莫兰 yc12(孕16周, 未做三病筛查; 围产保健卡 kx12 号 K12)与丈夫黄伟 ga12: 三病筛查, 按卡号、档案编号、身份证号查找
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, dwid, zt, last_modified) values ('yh01', 'gr12', N'莫兰', N'女', N'居民身份证', '450103199209170043', '1992-09-17', 'dw01', 0, dateadd(day, -30, getdate()))
insert into sj_fybj_grxx_ar (yhid, grid, fn_grid, fn_gx, xm, xb, sfz_lx, sfz_hm, dwid, zt, last_modified)
    values ('yh01', 'ga12', 'gr12', N'妻子', N'黄伟', N'男', N'居民身份证', '450103198906110017', 'dw01', 0, dateadd(day, -30, getdate()))
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, sfz_lx, sfz_hm, csrq, nl, lxdh, kh, ycfbh, mcyj, ycq, jdrq, jdyz, jdyz2, yc, cc, jd, ja, gwycf, sbsc, bsxw, ckdj, zt, dwid, jdyyid, jdyy, jdysid, jdys,
    hkdz_dqid, jtzz_dqid, gsd_dqid, gsdwid, last_modified, kxxid)
    values ('yh01', 'yc12', 'gr12', N'莫兰', N'居民身份证', '450103199209170043', '1992-09-17', 34, '13900000013', 'K12', '12', dateadd(day, -112, getdate()), dateadd(day, 168, getdate()),
    dateadd(day, -30, getdate()), '11+5', 11, 1, 0, 1, 0, 0, 0, 0, 0, 0, 'dw01', 'dw01', N'妇幼保健院', 'ry01', N'张医生', '450103', '450103', '450103', 'dw01', dateadd(day, -30, getdate()), 'kx12')
insert into sj_ycf_jbqk (yhid, ycfid, dwid, ar_xm, ar_sfzh, zt, last_modified) values ('yh01', 'yc12', 'dw01', N'黄伟', '450103198906110017', 0, dateadd(day, -30, getdate()))
insert into sj_fybj_kxx (yhid, kxxid, dwid, fkdwid, fkdwmc, grid, kh, klx, rylb, zxk, zt, last_modified)
    values ('yh01', 'kx12', 'dw01', 'dw01', N'妇幼保健院', 'gr12', 'K12', N'围产保健卡', 'ycf', 0, 0, dateadd(day, -30, getdate()))
GO
-- 韦丹 yc15(孕10周)与丈夫蒋涛 ga15: 病史询问
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, dwid, zt, last_modified) values ('yh01', 'gr15', N'韦丹', N'女', N'居民身份证', '450103199710100081', '1997-10-10', 'dw01', 0, dateadd(day, -7, getdate()))
insert into sj_fybj_grxx_ar (yhid, grid, fn_grid, fn_gx, xm, xb, sfz_lx, sfz_hm, dwid, zt, last_modified)
    values ('yh01', 'ga15', 'gr15', N'妻子', N'蒋涛', N'男', N'居民身份证', '450103198705050054', 'dw01', 0, dateadd(day, -7, getdate()))
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, sfz_lx, sfz_hm, csrq, nl, lxdh, kh, ycfbh, mcyj, ycq, jdrq, jdyz, jdyz2, yc, cc, jd, ja, gwycf, sbsc, bsxw, ckdj, zt, dwid, jdyyid, jdyy, jdysid, jdys,
    hkdz_dqid, jtzz_dqid, gsd_dqid, gsdwid, last_modified)
    values ('yh01', 'yc15', 'gr15', N'韦丹', N'居民身份证', '450103199710100081', '1997-10-10', 29, '13900000017', 'K15', '15', dateadd(day, -70, getdate()), dateadd(day, 210, getdate()),
    dateadd(day, -7, getdate()), '9', 9, 1, 0, 1, 0, 0, 0, 0, 0, 0, 'dw01', 'dw01', N'妇幼保健院', 'ry01', N'张医生', '450103', '450103', '450103', 'dw01', dateadd(day, -7, getdate()))
insert into sj_ycf_jbqk (yhid, ycfid, dwid, ar_xm, zt, last_modified) values ('yh01', 'yc15', 'dw01', N'蒋涛', 0, dateadd(day, -7, getdate()))
GO
-- 石娟 yc13(高危专案 gw13 在管, 母婴阻断档案 my13): 结案
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, dwid, zt, last_modified) values ('yh01', 'gr13', N'石娟', N'女', N'居民身份证', '450103199512010069', '1995-12-01', 'dw01', 0, dateadd(day, -60, getdate()))
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, sfz_lx, sfz_hm, csrq, nl, lxdh, kh, ycfbh, mcyj, ycq, jdrq, jdyz, jdyz2, yc, cc, jd, ja, gwycf, sbsc, sbsc_tp_jg, sbsc_tp_yxqz, zzrc, zt,
    dwid, jdyyid, jdyy, jdysid, jdys, hkdz_dqid, jtzz_dqid, gsd_dqid, gsdwid, last_modified)
    values ('yh01', 'yc13', 'gr13', N'石娟', N'居民身份证', '450103199512010069', '1995-12-01', 30, '13900000014', 'K13', '13', dateadd(day, -77, getdate()), dateadd(day, 203, getdate()),
    dateadd(day, -40, getdate()), '5+3', 5, 2, 1, 1, 0, 1, 1, N'阳性', 1, 0, 0, 'dw01', 'dw01', N'妇幼保健院', 'ry01', N'张医生', '450103', '450103', '450103', 'dw01', dateadd(day, -40, getdate()))
insert into sj_ycf_jbqk (yhid, ycfid, dwid, zt, last_modified) values ('yh01', 'yc13', 'dw01', 0, dateadd(day, -40, getdate()))
insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, dwid, gldwid, gldwmc, gwjdrq, gwjdyy, gwjdyyid, gwjdys, gwjdysid, gwjb, topcolor, gwja, gwzg, gwqz, zt, last_modified)
    values ('yh01', 'gw13', 'yc13', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -40, getdate()), N'妇幼保健院', 'dw01', N'张医生', 'ry01', N'传染性疾病', 'purple', 0, 0, 0, 0, dateadd(day, -40, getdate()))
insert into sj_myzd_jbzl (yhid, dybid, dyb, grid, xm, sfz_hm, sbsc_tp_yxqz, gldw, gldwid, djrq, djys, ja, zt, last_modified)
    values ('yh01', 'yc13', 'sj_ycf_jbzl', 'gr13', N'石娟', '450103199512010069', 1, N'妇幼保健院', 'dw01', dateadd(day, -40, getdate()), N'张医生', 0, 0, dateadd(day, -40, getdate()))
GO
-- 黎红 yc14(孕21周, 高危 gw14): 门诊病历各部分 —— 产检 cq14 及其测量 cl14 与就诊 jz14(预约 B超 yy14), 产后访视 fs14 与新生儿 et14 的访视 xf14,
-- 产前筛查 cs14, 高危随访 sf14, 康复治疗计划 jh14 及其治疗 zl14, 特殊情况 ts14
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, yjs_cc, yjs_zq, ycs_yc, ycs_cc, dwid, zt, last_modified)
    values ('yh01', 'gr14', N'黎红', N'女', N'居民身份证', '45010319930125002X', '1993-01-25', 13, '28', 2, 1, 'dw01', 0, dateadd(day, -90, getdate()))
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, sfz_lx, sfz_hm, csrq, nl, lxdh, kh, ycfbh, mcyj, ycq, jdrq, jdyz, jdyz2, yc, cc, jd, ja, gwycf, sbsc, ckdj, zt,
    dwid, jdyyid, jdyy, jdysid, jdys, hkdz_dqid, jtzz_dqid, gsd_dqid, gsdwid, last_modified)
    values ('yh01', 'yc14', 'gr14', N'黎红', N'居民身份证', '45010319930125002X', '1993-01-25', 33, '13900000015', 'K14', '14', dateadd(day, -147, getdate()), dateadd(day, 133, getdate()),
    dateadd(day, -90, getdate()), '8+1', 8, 2, 1, 1, 0, 1, 0, 0, 0, 'dw01', 'dw01', N'妇幼保健院', 'ry01', N'张医生', '450103', '450103', '450103', 'dw01', dateadd(day, -90, getdate()))
insert into sj_ycf_jbqk (yhid, ycfid, dwid, ar_xm, ar_nl, ar_lxdh, tgjc_sc, tgjc_yqtz, tgjc_bmi, zt, last_modified)
    values ('yh01', 'yc14', 'dw01', N'覃刚', 35, '13900000016', 160, 56, 21.88, 0, dateadd(day, -90, getdate()))
insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, dwid, gldwid, gldwmc, gwjdrq, gwjb, topcolor, gwja, gwzg, gwqz, zt, last_modified)
    values ('yh01', 'gw14', 'yc14', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -60, getdate()), N'高风险', 'red', 0, 0, 0, 0, dateadd(day, -60, getdate()))
insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, ysid, gwys, gwlb, fxrq, fxyz, fxyz2, zg, zt, dwid, last_modified) values
    ('yh01', 'ys141', 'gw14', '201', N'妊娠期高血压', 'red', dateadd(day, -60, getdate()), '12+3', 12, 0, 0, 'dw01', dateadd(day, -60, getdate())),
    ('yh01', 'ys142', 'gw14', '101', N'年龄≥35岁', 'yellow', dateadd(day, -60, getdate()), '12+3', 12, 0, 0, 'dw01', dateadd(day, -60, getdate()))
insert into sj_ycf_gwycf_sfb (yhid, sjid, gwycfid, dwid, sfrq, sffs, sfys, sfysid, sfyy, sfyyid, yz, zs, yyrq, zt, last_modified)
    values ('yh01', 'sf14', 'gw14', 'dw01', dateadd(day, -20, getdate()), N'门诊', N'张医生', 'ry01', N'妇幼保健院', 'dw01', '18+1', N'血压稳定', dateadd(day, 10, getdate()), 0, dateadd(day, -20, getdate()))
insert into sj_ycf_tgcl (yhid, clid, ycfid, datatype, clrq, clyyid, clyy, clysid, clys, tgjc_sc, tgjc_tz, tgjc_xy1, tgjc_xy2, tgjc_gg, tgjc_fw, zt, last_modified)
    values ('yh01', 'cl14', 'yc14', 'cqjc', dateadd(day, -14, getdate()), 'dw01', N'妇幼保健院', 'ry02', N'李护士', 160, 60, 135, 88, 18, 85, 0, dateadd(day, -14, getdate()))
insert into sj_ycf_cqjc (yhid, sjid, ycfid, dwid, jcrq, jccs, yz, yz2, zs, yszd, zdys, zdysid, zdyy, zdyyid, tgjc_clid, zt, last_modified)
    values ('yh01', 'cq14', 'yc14', 'dw01', dateadd(day, -14, getdate()), 2, '19', 19, N'头晕', N'妊娠期高血压', N'张医生', 'ry01', N'妇幼保健院', 'dw01', 'cl14', 0, dateadd(day, -14, getdate()))
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, mkid, jzkh, jzrq, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid, zssm, zt)
    values ('yh01', 'jz14', 'gr14', 'yc14', 'dw01', 'sj_ycf_cqjc', 'cq14', '204', 'K14', dateadd(day, -14, getdate()), N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'头晕', 0)
insert into sj_fybj_yytz (yhid, yyid, dyb, dybid, daid, dwid, yyfl, yyrq, yyrq_sj, yd, gb, send, gq, zt, last_modified)
    values ('yh01', 'yy14', 'sj_fybj_jzjl', 'jz14', 'yc14', 'dw01', N'产前检查', dateadd(day, 14, getdate()), N'上午', 0, 0, 0, 0, 0, dateadd(day, -14, getdate()))
insert into sj_fybj_yytz_yyqd (yhid, sjid, yyid, yzid, bzsm, dwid, zt) values ('yh01', 'yq14', 'yy14', 'yz51', N'空腹', 'dw01', 0)
insert into sj_ycf_chfs_cffs (yhid, fsid, ycfid, grid, dwid, sfrq, fsyy, fsyyid, fsys, fsysid, jkqk, zt, last_modified)
    values ('yh01', 'fs14', 'yc14', 'gr14', 'dw01', dateadd(day, -400, getdate()), N'妇幼保健院', 'dw01', N'张医生', 'ry01', N'良好', 0, dateadd(day, -400, getdate()))
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, cssj, tz, zt) values ('yh01', 'et14', 'ck14', N'黎红之女', N'女', dateadd(day, -410, getdate()), 3100, 0)
insert into sj_et_xse_chfs (yhid, fsid, etid, mq_fsid, mq_daid, mq_grid, dwid, fsyy, fsys, zt, last_modified)
    values ('yh01', 'xf14', 'et14', 'fs14', 'yc14', 'gr14', 'dw01', N'妇幼保健院', N'张医生', 0, dateadd(day, -400, getdate()))
insert into sj_ycf_cscz (yhid, csid, ycfid, dwid, cysj, cyyz, scxm, scjg, zt, last_modified)
    values ('yh01', 'cs14', 'yc14', 'dw01', dateadd(day, -40, getdate()), '15+6', N'唐氏筛查', N'低风险', 0, dateadd(day, -40, getdate()))
insert into dm_xtgl_ylfwxm (yhid, dm, mc, zt) values ('yh01', 'kf14', N'盆底康复', 0), ('yh01', 'kf1401', N'盆底肌电刺激', 0)
insert into sj_ycf_chkfzl_zljh (yhid, jhid, ycfid, dwid, jhrq, title, kfzllb, kfzlxm, zlcs, zlwc, zt, last_modified)
    values ('yh01', 'jh14', 'yc14', 'dw01', dateadd(day, -380, getdate()), N'产后盆底康复', 'kf14,', 'kf1401,', 10, 0, 0, dateadd(day, -380, getdate()))
insert into sj_ycf_chkfzl_zljl (yhid, sjid, jhid, ycfid, dwid, zl, zlrq, zlxm_id, zlxm_mc, zlr, zt, last_modified)
    values ('yh01', 'zl14', 'jh14', 'yc14', 'dw01', 1, dateadd(day, -375, getdate()), 'kf1401', N'盆底肌电刺激', N'李护士', 0, dateadd(day, -375, getdate()))
insert into sj_fybj_tsqkdj (yhid, sjid, daid, dyb, djrq, djr, djjgid, djjgmc, qkjj, qksm, zt, last_modified)
    values ('yh01', 'ts14', 'yc14', 'sj_ycf_jbzl', dateadd(day, -10, getdate()), N'张医生', 'dw01', N'妇幼保健院', N'外出务工', N'孕晚期返乡', 0, dateadd(day, -10, getdate()))
GO
