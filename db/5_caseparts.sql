-- 档案组成部分: 行政地区, 病床, 入院单视图, 门诊助手过程, 操作员权限, 及各项工作所需的档案行
-- 行政地区(xzjb 2省 3市 4县区 5乡镇街道): arrdqid 为各级编码以逗号相连, dqfhmc 为全称
insert into dm_xtgl_xzdq (yhid, dqid, sjdqid, arrdqid, dqmc, dqfhmc, xian, xzjb) values ('yh01', '450000', '', '450000', N'广西壮族自治区', N'广西壮族自治区', '', 2)
insert into dm_xtgl_xzdq (yhid, dqid, sjdqid, arrdqid, dqmc, dqfhmc, xian, xzjb) values ('yh01', '450100', '450000', '450000,450100', N'南宁市', N'广西壮族自治区南宁市', '', 3)
insert into dm_xtgl_xzdq (yhid, dqid, sjdqid, arrdqid, dqmc, dqfhmc, xian, xzjb) values ('yh01', '450102', '450100', '450000,450100,450102', N'兴宁区', N'广西壮族自治区南宁市兴宁区', N'兴宁区', 4)
insert into dm_xtgl_xzdq (yhid, dqid, sjdqid, arrdqid, dqmc, dqfhmc, xian, xzjb) values ('yh01', '450103', '450100', '450000,450100,450103', N'青秀区', N'广西壮族自治区南宁市青秀区', N'青秀区', 4)
insert into dm_xtgl_xzdq (yhid, dqid, sjdqid, arrdqid, dqmc, dqfhmc, xian, xzjb) values ('yh01', '450102001', '450102', '450000,450100,450102,450102001', N'民生街道', N'广西壮族自治区南宁市兴宁区民生街道', N'兴宁区', 5)
GO
-- 权限: 张医生(czy01) 与 李护士(czy02)
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) select czyid, mkid, czfs from (
    select 'sj_ycf_tgcl' as mkid, 'edit' as czfs union all select 'sj_ycf_tgcl', 'delete'
    union all select 'sj_ycf_jbzl', 'edit' union all select 'sj_ycf_jbzl', 'permit'
    union all select 'sj_ycf_cqjc_teqk', 'delete'
    union all select 'sj_fybj_zzjl', 'add' union all select 'sj_fybj_zzjl', 'edit'
    union all select 'sj_fybj_zzjl', 'permit' union all select 'sj_fybj_zzjl', 'print') m
    cross join (select 'czy01' as czyid union all select 'czy02') c
GO
-- 病区病床
insert into dm_xtgl_dwdm_bmks (ksid, yhid, dwid, mc) values ('ks_bq', 'yh01', 'dw01', N'产科病区')
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm) values ('ry_bq', 'yh01', 'dw01', 'ks_bq', N'王护士')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_cp1', 'bc_cp1', N'一病区', '01', N'空闲')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_cp2', 'bc_cp2', N'一病区', '02', N'已分配')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_cp3', 'bc_cp3', N'一病区', '03', N'空闲')
GO
-- 入院单: 查询视图与打印视图(入院单及病人信息)
create view vw_fybj_zzjl as
select zzjl.*, zzjl.jzkh as kh, grxx.xm, grxx.xb, grxx.csrq, grxx.sfz_hm, grxx.hkdz_dqfhmc, grxx.hkdz_mx, grxx.jtzz_dqfhmc, grxx.jtzz_mx
from sj_fybj_zzjl zzjl left join sj_fybj_grxx grxx on zzjl.grid = grxx.grid and zzjl.yhid = grxx.yhid
where zzjl.zt = 0
GO
create view vw_fybj_zzjl_print as
select * from vw_fybj_zzjl
GO
-- 住院登记(入院单)的病人
create view sj_ycf_ck_ryd as
select * from sj_ycf_ck_rydj
GO
-- 门诊助手: type datatatol 本单位期间汇总, linechart 各月统计, tzxxdata 操作员的未读通知与消息, 其余为期间建档名单
create procedure proc_ycf_mzzx @type varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @ryid varchar(50) as
if @type = 'datatatol'
begin
    select
        (select count(*) from sj_ycf_jbzl where zt = 0 and jdyyid = @dwid and (@rq1 = '' or jdrq >= @rq1) and (@rq2 = '' or jdrq < @rq2)) as yy_zs,
        (select count(*) from sj_ycf_jbzl where zt = 0 and gwycf = 1 and jdyyid = @dwid and (@rq1 = '' or jdrq >= @rq1) and (@rq2 = '' or jdrq < @rq2)) as yy_zs_gw,
        (select count(*) from sj_ycf_gwycf_sfb where sfyyid = @dwid and (@rq1 = '' or sfrq >= @rq1) and (@rq2 = '' or sfrq < @rq2)) as yy_gwsf,
        (select count(*) from sj_ycf_cqjc where zt = 0 and zdyyid = @dwid and (@rq1 = '' or jcrq >= @rq1) and (@rq2 = '' or jcrq < @rq2)) as yy_cqjc,
        (select count(*) from sj_ycf_ck_fmdj where zt = 0 and dwid = @dwid and (@rq1 = '' or fmsj >= @rq1) and (@rq2 = '' or fmsj < @rq2)) as fm_zs,
        (select count(*) from sj_ycf_ck_fmdj fmdj inner join sj_ycf_ck_rydj rydj on fmdj.ckid = rydj.ckid and fmdj.yhid = rydj.yhid
            where fmdj.zt = 0 and rydj.ry_yc_gw = 1 and fmdj.dwid = @dwid and (@rq1 = '' or fmdj.fmsj >= @rq1) and (@rq2 = '' or fmdj.fmsj < @rq2)) as fm_zs_gw,
        (select count(*) from sj_ycf_chfs_cffs where zt = 0 and ch42 = 1 and fsyyid = @dwid and (@rq1 = '' or sfrq >= @rq1) and (@rq2 = '' or sfrq < @rq2)) as jc42_zs,
        (select count(*) from sj_ycf_chfs_cffs cffs inner join sj_ycf_jbzl jbzl on cffs.ycfid = jbzl.ycfid and cffs.yhid = jbzl.yhid
            where cffs.zt = 0 and cffs.ch42 = 1 and jbzl.gwycf = 1 and cffs.fsyyid = @dwid and (@rq1 = '' or cffs.sfrq >= @rq1) and (@rq2 = '' or cffs.sfrq < @rq2)) as jc42_gw
end
else if @type = 'linechart'
begin
    select month(jdrq) as yf, sum(jd) as jds,
        count(distinct case when jd = 0 then ycfid end) as cjs,
        sum(1 - jd) as cjcs,
        sum(case when sbsc = 1 then 1 else 0 end) as sbscs,
        sum(case when jdyz2 < 13 then 1 else 0 end) as zyjds,
        sum(case when gwycf = 1 then 1 else 0 end) as gwjds,
        sum(case when ja = 1 and isnull(ckdj, 0) = 0 then 1 else 0 end) as ycflss
    from (select jdrq, 1 as jd, ycfid, sbsc, jdyz2, gwycf, ja, ckdj from sj_ycf_jbzl
        where zt = 0 and jdyyid = @dwid and (@rq1 = '' or jdrq >= @rq1) and (@rq2 = '' or jdrq < @rq2)
        union all
        select jcrq, 0, ycfid, null, null, null, null, null from sj_ycf_cqjc
        where zt = 0 and zdyyid = @dwid and (@rq1 = '' or jcrq >= @rq1) and (@rq2 = '' or jcrq < @rq2)) j
    group by year(jdrq), month(jdrq)
    order by year(jdrq), month(jdrq)
end
else if @type = 'tzxxdata'
begin
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 and xxlx = 'tips' order by fsrq desc;
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 and xxlx = 'msg' order by fsrq desc
end
else
begin
    select ycfid, ycfbh, xm, lxdh, jdrq, jdyz, ycq from sj_ycf_jbzl
    where zt = 0 and jdyyid = @dwid and (@rq1 = '' or jdrq >= @rq1) and (@rq2 = '' or jdrq < @rq2)
    order by jdrq desc
end
GO
-- 档案: 王小美(ycf_cp1, 孕12周, 有基本情况); 黄丽(ycf_cp2, 已结案, 无基本情况)
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, hkdz_arrdqid, hkdz_dqid, hkdz_dqfhmc, hkdz_mx, jtzz_arrdqid, jtzz_dqid, jtzz_dqfhmc, jtzz_mx, dwid, zt, last_modified)
    values ('yh01', 'gr_cp1', N'王小美', N'女', N'居民身份证', '450102199501010021', '1995-01-01', '450000,450100,450102', '450102', N'广西壮族自治区南宁市兴宁区', N'朝阳路2号', '450000,450100,450102', '450102', N'广西壮族自治区南宁市兴宁区', N'朝阳路2号', 'dw01', 0, getdate())
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, dwid, zt, last_modified)
    values ('yh01', 'gr_cp2', N'黄丽', N'女', N'居民身份证', '450102199003030048', '1990-03-03', 'dw01', 0, getdate())
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, kh, xm, sfz_lx, sfz_hm, csrq, nl, lxdh, hyzk, gj, mz, yc, cc, mcyj, ycq, jdrq, jdyz, jdyz2,
        jdyyid, jdyy, jdysid, jdys, dwid, gsdwid, hkdz_arrdqid, hkdz_dqid, hkdz_dqfhmc, jtzz_arrdqid, jtzz_dqid, jtzz_dqfhmc,
        jd, ja, ckdj, sbsc, gpcl, gwycf, zt, last_modified)
    values ('yh01', 'ycf_cp1', 'gr_cp1', '2401010001', 'K0001', N'王小美', N'居民身份证', '450102199501010021', '1995-01-01', 29, '13900000001', N'已婚', N'中国', N'汉族', 1, 0,
        dateadd(day, -84, getdate()), dateadd(day, 196, getdate()), dateadd(day, -14, getdate()), '10', 10,
        'dw01', N'妇幼保健院', 'ry01', N'张医生', 'dw01', 'dw01', '450000,450100,450102', '450102', N'广西壮族自治区南宁市兴宁区', '450000,450100,450102', '450102', N'广西壮族自治区南宁市兴宁区',
        1, 0, 0, 0, 0, 0, 0, getdate())
insert into sj_ycf_jbqk (yhid, ycfid, dwid, tgjc_sc, tgjc_yqtz, tgjc_bmi, lxr, lxr_gx, lxr_lxdh, zt, last_modified)
    values ('yh01', 'ycf_cp1', 'dw01', 160, 55, 21.48, N'李强', N'丈夫', '13900000002', 0, getdate())
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, xm, sfz_hm, csrq, mcyj, jdrq, jdyyid, dwid, jd, ja, ckdj, sbsc, zt, last_modified)
    values ('yh01', 'ycf_cp2', 'gr_cp2', '2401010002', N'黄丽', '450102199003030048', '1990-03-03', dateadd(day, -300, getdate()), dateadd(day, -250, getdate()), 'dw01', 'dw01', 1, 1, 0, 0, 0, getdate())
GO
-- 王小美的一次产前检查(张医生诊查)及其胎儿情况, 一条病史
insert into sj_ycf_cqjc (yhid, sjid, ycfid, dwid, jcrq, zdyyid, zdyy, zdysid, zdys, zt, last_modified)
    values ('yh01', 'cqjc_cp1', 'ycf_cp1', 'dw01', dateadd(day, -7, getdate()), 'dw01', N'妇幼保健院', 'ry01', N'张医生', 0, getdate())
insert into sj_ycf_cqjc_teqk (yhid, sjid, ycfid, dyb, dybid, dwid, tx, xl, jlys, jlysid, zt, last_modified)
    values ('yh01', 'te_cp1', 'ycf_cp1', 'sj_ycf_cqjc', 'cqjc_cp1', 'dw01', N'头位', '140', N'张医生', 'ry01', 0, getdate())
insert into dm_xtgl_icd (yhid, dm, lb, mc) values ('yh01', 'E11.9', N'内分泌', N'2型糖尿病')
insert into sj_fybj_bsjl (yhid, sjid, dyb, dybid, lbmc, bsdm, bsmc, dl, sm, zy, dwid, djys, djyy, djsj, zt, last_modified)
    values ('yh01', 'bs_cp1', 'sj_fybj_grxx', 'gr_cp1', 'jws', 'E11.9', N'2型糖尿病', N'内分泌', N'孕前确诊', 0, 'dw01', N'张医生', N'妇幼保健院', getdate(), 0, getdate())
GO
-- 韦敏(ycf_cp3): 已住院分娩, 产后10天
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, xm, sfz_hm, csrq, mcyj, jdrq, jdyyid, dwid, jd, ja, ckdj, ckdj_fmrq, sbsc, zt, last_modified)
    values ('yh01', 'ycf_cp3', 'gr_cp3', '2401010003', N'韦敏', '450102199306060023', '1993-06-06', dateadd(day, -290, getdate()), dateadd(day, -250, getdate()), 'dw01', 'dw01', 1, 0, 1, dateadd(day, -10, getdate()), 0, 0, getdate())
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, ryrq, fmdj, fmrq, cy, zt, last_modified)
    values ('yh01', 'ck_cp1', 'ycf_cp3', 'gr_cp3', 'dw01', dateadd(day, -11, getdate()), 1, dateadd(day, -10, getdate()), 0, 0, getdate())
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, dwid, fmsj, fmfs, ts, ts2, zt, last_modified)
    values ('yh01', 'ck_cp1', 'gr_cp3', 'dw01', dateadd(day, -10, getdate()), N'顺产', N'单胎', 1, 0, getdate())
GO
-- 黄丽三天前办理的入院单(一病区02床)及发给病区的入院通知
insert into sj_fybj_zzjl (yhid, sjid, mkid, zyh, grid, daid, dwid, jzkh, sq_ksid, sq_ksmc, sq_ysid, sq_ys, sq_rq, sq_yszd, sq_wjqk, sq_brly,
        js_ksid, js_ksmc, js_bcid, js_bfh, js_bch, js, zz, zz_cy, zt, last_modified)
    values ('yh01', 'zz_cp1', '204', '204000000001', 'gr_cp2', 'ycf_cp2', 'dw01', 'K0002', 'ks01', N'产科', 'ry01', N'张医生', dateadd(day, -3, getdate()), N'孕39周,入院待产', N'一般', N'门诊',
        'ks_bq', N'产科病区', 'bc_cp2', N'一病区', '02', 0, 0, 0, 0, getdate())
insert into sj_fybj_tzxx (tzid, yhid, dwid, xxlx, dyb, dybid, bt, nr, fsrid, fsr, fsrq, last_modified)
    values ('tz_cp1', 'yh01', 'dw01', 'msg', 'sj_fybj_zzjl', 'zz_cp1', N'病人入院通知', N'病人黄丽办理入院,请及时处理', 'ry01', N'张医生', dateadd(day, -3, getdate()), getdate())
insert into sj_fybj_tzxx_yd (tzid, yhid, ryid, xm, last_modified) values ('tz_cp1', 'yh01', 'ry_bq', N'王护士', getdate())
GO
