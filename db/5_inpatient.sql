-- 产科住院: 病区与产房工作台视图, 分娩登记与交接视图, 病历、工作台过程, 及其起始数据(键以 _zy 结尾)
-- 档案在管高危专案未转归的高危因素, 以分号相连
create function dbo.fun_ycf_getgwys(@daid varchar(50)) returns nvarchar(max) as
begin return (select string_agg(gwys.gwys, ';') from sj_ycf_gwycf_gwys gwys inner join sj_ycf_gwycf gwycf on gwys.gwycfid = gwycf.gwycfid and gwys.yhid = gwycf.yhid
    where gwycf.ycfid = @daid and gwycf.zt = 0 and gwycf.gwja = 0 and gwycf.gwzg = 0 and gwys.zt = 0 and gwys.zg = 0) end
GO
-- 病区工作台: 在册的入院登记及其病人、分娩登记; hlcs 护理次数, last_hlsj_yy 末次护理约定的下次护理时间, gmpq/jsqk 末次护理的排气与进食,
-- dzxyz 待执行医嘱的诊断数(yz=1, yz_zx=0), hljh 当前诊断已有护理计划, sznl 周岁, ryts 入院天数
create view vw_ycf_ckgzt_hs as
select rydj.yhid, rydj.ckid, rydj.daid, rydj.grid, rydj.dwid, rydj.jzkh, rydj.ry_zyh, rydj.ry_bfh, rydj.ry_bch, rydj.ry_bcid, rydj.ry_zd, rydj.bqdj, rydj.hljb,
    rydj.process, rydj.ryfs, rydj.brly, rydj.ryrq, rydj.ryksid, rydj.ryksmc, rydj.cwys, rydj.cwysid, rydj.zrhs, rydj.zrhsid, rydj.cy, rydj.cy_rq,
    rydj.hlpg, rydj.pgid, rydj.zdid, rydj.fmdj, rydj.fmrq, rydj.ry_yc_gw, rydj.zl_fxpg, rydj.zl_fxpg_dj, rydj.dd_fxpg_dj, rydj.yc_fxpg_dj,
    grxx.xm, grxx.sfz_hm, grxx.csrq, dbo.fun_ycf_getsznl(grxx.csrq, getdate()) as sznl, datediff(day, rydj.ryrq, getdate()) as ryts,
    fmdj.fmsj, fmdj.fmyz, fmdj.fmfs, fmdj.ts, fmdj.wjqk, fmdj.wjqk_zz, dbo.fun_ycf_getgwys(rydj.daid) as gwys,
    (select count(*) from sj_ycf_ck_hljl hljl where hljl.ckid = rydj.ckid and hljl.yhid = rydj.yhid and hljl.zt = 0) as hlcs,
    (select top 1 hljl.hlsj_xc from sj_ycf_ck_hljl hljl where hljl.ckid = rydj.ckid and hljl.yhid = rydj.yhid and hljl.zt = 0 order by hljl.hlsj desc) as last_hlsj_yy,
    (select top 1 hljl.pq from sj_ycf_ck_hljl hljl where hljl.ckid = rydj.ckid and hljl.yhid = rydj.yhid and hljl.zt = 0 order by hljl.hlsj desc) as gmpq,
    (select top 1 hljl.jsqk from sj_ycf_ck_hljl hljl where hljl.ckid = rydj.ckid and hljl.yhid = rydj.yhid and hljl.zt = 0 order by hljl.hlsj desc) as jsqk,
    (select count(*) from sj_ycf_ck_yszd yszd where yszd.ckid = rydj.ckid and yszd.yhid = rydj.yhid and yszd.zt = 0 and yszd.yz = 1 and yszd.yz_zx = 0) as dzxyz,
    (select count(*) from sj_ycf_ck_hljh hljh where hljh.zdid = rydj.zdid and hljh.yhid = rydj.yhid and hljh.zt = 0) as hljh
from sj_ycf_ck_rydj rydj
inner join sj_fybj_grxx grxx on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid
left join sj_ycf_ck_fmdj fmdj on fmdj.ckid = rydj.ckid and fmdj.yhid = rydj.yhid and fmdj.zt = 0
where rydj.zt = 0
GO
-- 产房工作台: 入院登记及其分娩; ts 胎数(数字), xsedjs 已登记新生儿数, chfscs 产后访视次数, last_yyrq 末次访视约定的下次访视时间,
-- zdsj 末次诊断时间, cc_kssj_1 第一产程开始时间
create view vw_ycf_cfgzt_hs as
select rydj.yhid, rydj.ckid, rydj.daid, rydj.grid, rydj.dwid, rydj.jzkh, rydj.ry_zyh, rydj.ry_bfh, rydj.ry_bch, rydj.ry_zd, rydj.bqdj, rydj.hljb, rydj.process,
    rydj.ryfs, rydj.brly, rydj.ryrq, rydj.ryksid, rydj.ryksmc, rydj.cwys, rydj.cwysid, rydj.zrhs, rydj.zrhsid, rydj.cy, rydj.fmdj, rydj.fmrq,
    grxx.xm, grxx.sfz_hm, fmdj.fmsj, fmdj.fmfs, fmdj.ts2 as ts, dbo.fun_ycf_getgwys(rydj.daid) as gwys,
    (select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = rydj.ckid and xsedj.yhid = rydj.yhid and xsedj.zt = 0) as xsedjs,
    (select count(*) from sj_ycf_chfs_cffs cffs where cffs.ckid = rydj.ckid and cffs.yhid = rydj.yhid and cffs.zt = 0) as chfscs,
    (select top 1 cffs.yyrq from sj_ycf_chfs_cffs cffs where cffs.ckid = rydj.ckid and cffs.yhid = rydj.yhid and cffs.zt = 0 order by cffs.sfrq desc) as last_yyrq,
    (select count(*) from sj_ycf_ck_yszd yszd where yszd.ckid = rydj.ckid and yszd.yhid = rydj.yhid and yszd.zt = 0 and yszd.yz = 1 and yszd.yz_zx = 0) as dzxyz,
    (select max(yszd.zdrq) from sj_ycf_ck_yszd yszd where yszd.ckid = rydj.ckid and yszd.yhid = rydj.yhid and yszd.zt = 0) as zdsj,
    (select min(ccjl.kssj) from sj_ycf_ck_ccjl ccjl where ccjl.ckid = rydj.ckid and ccjl.yhid = rydj.yhid and ccjl.zt = 0 and ccjl.ccmc = N'第一产程') as cc_kssj_1
from sj_ycf_ck_rydj rydj
inner join sj_fybj_grxx grxx on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid
left join sj_ycf_ck_fmdj fmdj on fmdj.ckid = rydj.ckid and fmdj.yhid = rydj.yhid and fmdj.zt = 0
where rydj.zt = 0
GO
-- 出入院登记本
create view vw_ycf_ck_crydjb as
select rydj.*, grxx.xm, grxx.sfz_hm, grxx.csrq, dbo.fun_ycf_getsznl(grxx.csrq, rydj.ryrq) as nl, grxx.jtzz_dqfhmc, grxx.jtzz_mx,
    fmdj.fmsj, fmdj.fmfs, fmdj.ts
from sj_ycf_ck_rydj rydj
inner join sj_fybj_grxx grxx on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid
left join sj_ycf_ck_fmdj fmdj on fmdj.ckid = rydj.ckid and fmdj.yhid = rydj.yhid and fmdj.zt = 0
where rydj.zt = 0
GO
-- 分娩登记及其病人
create view vw_ycf_ck_fmdj as
select fmdj.*, rydj.ry_zyh, rydj.ry_bfh, rydj.ry_bch, rydj.cy, grxx.xm
from sj_ycf_ck_fmdj fmdj
inner join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
inner join sj_fybj_grxx grxx on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid
where fmdj.zt = 0
GO
-- 分娩登记通知单: 分娩、入院、档案(未建档的病人没有档案列)与个人; dqid 档案归属地, yc/cc 孕产次
create view vw_ycf_fmdjtz as
select fmdj.yhid, fmdj.ckid, fmdj.fmsj, fmdj.fmyz, fmdj.fmyz2, fmdj.fmfs, fmdj.ts, fmdj.jsys, fmdj.jsyy, fmdj.jsyyid, fmdj.zg,
    rydj.daid, rydj.ry_zyh, rydj.cy, rydj.ryrq, rydj.jzkh as kh, grxx.xm, grxx.sfz_hm, grxx.hkdz_dqid, grxx.jtzz_dqid,
    jbzl.jdrq, jbzl.jdyyid, isnull(jbzl.jd, 0) as jd, isnull(jbzl.gwycf, 0) as gwycf, isnull(jbzl.ycfsw, 0) as ycfsw, jbzl.dqfl, jbzl.gsd_dqid as dqid,
    jbzl.chxydz_dqid, isnull(jbzl.yc, grxx.ycs_yc) as yc, isnull(jbzl.cc, grxx.ycs_cc) as cc,
    rydj.sbsc, rydj.sbsc_hiv_jg, rydj.sbsc_hiv_yxqz, rydj.sbsc_tp_jg, rydj.sbsc_tp_yxqz, rydj.sbsc_hbsag, rydj.sbsc_yg_yxqz
from sj_ycf_ck_fmdj fmdj
inner join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid and rydj.zt = 0
inner join sj_fybj_grxx grxx on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid
left join sj_ycf_jbzl jbzl on jbzl.ycfid = rydj.daid and jbzl.yhid = rydj.yhid and jbzl.zt = 0
where fmdj.zt = 0
GO
-- 产程交接记录及其病人; topcolor 档案在管高危专案的颜色
create view vw_ycf_ck_ccjl_jjjl as
select jjjl.*, rydj.jzkh, rydj.ry_zyh, rydj.ry_bfh, rydj.ry_bch, rydj.process, grxx.xm, grxx.sfz_hm, dbo.fun_ycf_gettopcolor(rydj.daid) as topcolor
from sj_ycf_ck_ccjl_jjjl jjjl
inner join sj_ycf_ck_rydj rydj on rydj.ckid = jjjl.ckid and rydj.yhid = jjjl.yhid
inner join sj_fybj_grxx grxx on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid
where jjjl.zt = 0
GO
-- 住院工作台: 单位@dwid 科室@ksid 的病人, 期间[@rq1, @rq2)(空为不限); datatatol 评估/护理/分娩/医嘱的数目及未完成数,
-- linechart 逐月(入院月份)的入院、出院、分娩、病情等级(一级…四级)、压疮高危、新生儿、护理级别、胎数, tzxxdata @ryid 未读的提醒与消息,
-- 其他为在院病人
create procedure proc_ycf_zyzx @type varchar(50), @dwid varchar(50), @ksid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @ryid varchar(50) as
if @type = 'datatatol'
begin
    select
        (select count(*) from sj_ycf_ck_hlpg hlpg inner join sj_ycf_ck_rydj rydj on rydj.ckid = hlpg.ckid and rydj.yhid = hlpg.yhid
            where hlpg.zt = 0 and rydj.zt = 0 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or hlpg.pgrq >= @rq1) and (@rq2 = '' or hlpg.pgrq < @rq2)) as pg_zs,
        (select count(*) from sj_ycf_ck_rydj where zt = 0 and cy = 0 and hlpg = 0 and dwid = @dwid and ryksid = @ksid) as pg_zs_wz,
        (select count(*) from sj_ycf_ck_hljl hljl inner join sj_ycf_ck_rydj rydj on rydj.ckid = hljl.ckid and rydj.yhid = hljl.yhid
            where hljl.zt = 0 and rydj.zt = 0 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or hljl.hlsj >= @rq1) and (@rq2 = '' or hljl.hlsj < @rq2)) as hl_zs,
        (select count(*) from vw_ycf_ckgzt_hs where cy = 0 and dwid = @dwid and ryksid = @ksid
            and ((hlcs = 0 and dateadd(day, 1, ryrq) < getdate()) or (last_hlsj_yy is not null and dateadd(hour, -2, last_hlsj_yy) <= getdate()))) as hl_zs_wz,
        (select count(*) from sj_ycf_ck_fmdj fmdj inner join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
            where fmdj.zt = 0 and rydj.zt = 0 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or fmdj.fmsj >= @rq1) and (@rq2 = '' or fmdj.fmsj < @rq2)) as fm_zs,
        (select count(*) from sj_ycf_ck_fmdj fmdj inner join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
            where fmdj.zt = 0 and rydj.zt = 0 and rydj.ry_yc_gw = 1 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or fmdj.fmsj >= @rq1) and (@rq2 = '' or fmdj.fmsj < @rq2)) as fm_zs_gw,
        (select count(*) from sj_ycf_ck_yszd yszd inner join sj_ycf_ck_rydj rydj on rydj.ckid = yszd.ckid and rydj.yhid = yszd.yhid
            where yszd.zt = 0 and yszd.yz = 1 and yszd.yz_zx = 1 and rydj.zt = 0 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or yszd.zdrq >= @rq1) and (@rq2 = '' or yszd.zdrq < @rq2)) as yzzx_zs,
        (select count(*) from sj_ycf_ck_yszd yszd inner join sj_ycf_ck_rydj rydj on rydj.ckid = yszd.ckid and rydj.yhid = yszd.yhid
            where yszd.zt = 0 and yszd.yz = 1 and yszd.yz_zx = 0 and rydj.zt = 0 and rydj.cy = 0 and rydj.dwid = @dwid and rydj.ryksid = @ksid) as yzzx_zs_wz
end
else if @type = 'linechart'
begin
    select month(rydj.ryrq) as yf, count(*) as ry_rs, sum(case when rydj.cy = 1 then 1 else 0 end) as cy_rs, sum(case when rydj.fmdj = 1 then 1 else 0 end) as fm_rs,
        sum(case when rydj.bqdj = N'一级' then 1 else 0 end) as bq_1_rs, sum(case when rydj.bqdj = N'二级' then 1 else 0 end) as bq_2_rs,
        sum(case when rydj.bqdj = N'三级' then 1 else 0 end) as bq_3_rs, sum(case when rydj.bqdj = N'四级' then 1 else 0 end) as bq_4_rs,
        sum(case when rydj.yc_fxpg_dj like N'%高危%' then 1 else 0 end) as yc_rs,
        isnull(sum((select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = rydj.ckid and xsedj.yhid = rydj.yhid and xsedj.zt = 0)), 0) as xse_rs,
        sum(case when rydj.hljb = N'特级护理' then 1 else 0 end) as hl_1_rs, sum(case when rydj.hljb = N'一级护理' then 1 else 0 end) as hl_2_rs,
        sum(case when rydj.hljb = N'二级护理' then 1 else 0 end) as hl_3_rs, sum(case when rydj.hljb = N'三级护理' then 1 else 0 end) as hl_4_rs,
        sum(case when fmdj.ts2 = 1 then 1 else 0 end) as ts_1_rs, sum(case when fmdj.ts2 = 2 then 1 else 0 end) as ts_2_rs, sum(case when fmdj.ts2 > 2 then 1 else 0 end) as ts_3_rs
    from sj_ycf_ck_rydj rydj
    left join sj_ycf_ck_fmdj fmdj on fmdj.ckid = rydj.ckid and fmdj.yhid = rydj.yhid and fmdj.zt = 0
    where rydj.zt = 0 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or rydj.ryrq >= @rq1) and (@rq2 = '' or rydj.ryrq < @rq2)
    group by year(rydj.ryrq), month(rydj.ryrq)
    order by year(rydj.ryrq), month(rydj.ryrq)
end
else if @type = 'tzxxdata'
begin
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 and xxlx = 'tips' order by fsrq desc;
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 and xxlx = 'msg' order by fsrq desc
end
else
begin
    select ckid, xm, ry_zyh, ry_bfh, ry_bch, ryrq, ry_zd, process, cwys, zrhs from vw_ycf_ckgzt_hs
    where cy = 0 and dwid = @dwid and ryksid = @ksid order by ryrq desc
end
GO
-- 产房工作台: 单位@dwid 科室@ksid 的病人, 期间[@rq1, @rq2)(空为不限); datatatol 期间临产(第一产程开始)的、现待产(入院未临产)的、
-- 期间产后访视的人数及其中高危的, linechart 逐月(分娩月份)的分娩、胎数、分娩方式、访视次数、新生儿, tzxxdata @ryid 未读的提醒与消息,
-- 其他为期间的分娩
create procedure proc_ycf_cfzx @type varchar(50), @dwid varchar(50), @ksid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @ryid varchar(50) as
if @type = 'datatatol'
begin
    select
        (select count(*) from vw_ycf_cfgzt_hs where dwid = @dwid and ryksid = @ksid and cc_kssj_1 is not null and (@rq1 = '' or cc_kssj_1 >= @rq1) and (@rq2 = '' or cc_kssj_1 < @rq2)) as lc_zs,
        (select count(*) from vw_ycf_cfgzt_hs hs inner join sj_ycf_ck_rydj rydj on rydj.ckid = hs.ckid and rydj.yhid = hs.yhid
            where hs.dwid = @dwid and hs.ryksid = @ksid and rydj.ry_yc_gw = 1 and hs.cc_kssj_1 is not null and (@rq1 = '' or hs.cc_kssj_1 >= @rq1) and (@rq2 = '' or hs.cc_kssj_1 < @rq2)) as lc_zs_gw,
        (select count(*) from sj_ycf_ck_rydj where zt = 0 and cy = 0 and fmdj = 0 and process in (N'入院', N'临产') and dwid = @dwid and ryksid = @ksid) as dc_zs,
        (select count(*) from sj_ycf_ck_rydj where zt = 0 and cy = 0 and fmdj = 0 and process in (N'入院', N'临产') and ry_yc_gw = 1 and dwid = @dwid and ryksid = @ksid) as dc_zs_gw,
        (select count(distinct rydj.ckid) from sj_ycf_chfs_cffs cffs inner join sj_ycf_ck_rydj rydj on rydj.ckid = cffs.ckid and rydj.yhid = cffs.yhid
            where cffs.zt = 0 and rydj.zt = 0 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or cffs.sfrq >= @rq1) and (@rq2 = '' or cffs.sfrq < @rq2)) as fs_zs,
        (select count(distinct rydj.ckid) from sj_ycf_chfs_cffs cffs inner join sj_ycf_ck_rydj rydj on rydj.ckid = cffs.ckid and rydj.yhid = cffs.yhid
            where cffs.zt = 0 and rydj.zt = 0 and rydj.ry_yc_gw = 1 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or cffs.sfrq >= @rq1) and (@rq2 = '' or cffs.sfrq < @rq2)) as fs_zs_gw
end
else if @type = 'linechart'
begin
    select month(fmdj.fmsj) as yf, count(*) as js_rs,
        sum(case when fmdj.ts2 = 1 then 1 else 0 end) as ts_1_rs, sum(case when fmdj.ts2 = 2 then 1 else 0 end) as ts_2_rs, sum(case when fmdj.ts2 > 2 then 1 else 0 end) as ts_3_rs,
        sum(case when fmdj.fmfs like N'%剖宫产%' then 0 when fmdj.fmfs like N'%自然%' or fmdj.fmfs = N'顺产' then 1 else 0 end) as zrfm_rs,
        sum(case when fmdj.fmfs like N'%剖宫产%' then 1 else 0 end) as pgc_rs,
        sum(case when fmdj.fmfs like N'%剖宫产%' or fmdj.fmfs like N'%自然%' or fmdj.fmfs = N'顺产' then 0 else 1 end) as zc_rs,
        isnull(sum((select count(*) from sj_ycf_chfs_cffs cffs where cffs.ckid = fmdj.ckid and cffs.yhid = fmdj.yhid and cffs.zt = 0)), 0) as chfs_rc,
        isnull(sum((select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0)), 0) as xse_rs
    from sj_ycf_ck_fmdj fmdj
    inner join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
    where fmdj.zt = 0 and rydj.zt = 0 and rydj.dwid = @dwid and rydj.ryksid = @ksid and (@rq1 = '' or fmdj.fmsj >= @rq1) and (@rq2 = '' or fmdj.fmsj < @rq2)
    group by year(fmdj.fmsj), month(fmdj.fmsj)
    order by year(fmdj.fmsj), month(fmdj.fmsj)
end
else if @type = 'tzxxdata'
begin
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 and xxlx = 'tips' order by fsrq desc;
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 and xxlx = 'msg' order by fsrq desc
end
else
begin
    select ckid, xm, ry_zyh, ry_bch, fmsj, fmfs, ts, xsedjs, process from vw_ycf_cfgzt_hs
    where fmsj is not null and dwid = @dwid and ryksid = @ksid and (@rq1 = '' or fmsj >= @rq1) and (@rq2 = '' or fmsj < @rq2) order by fmsj desc
end
GO
-- 产科住院病历: 入院登记@ckid 的各部分, @type 为部分名(ckbl_fxpg 为护理评估@pgid 的风险评估), 其他部分没有行
create procedure proc_ycf_ckbl @yhid varchar(50), @ckid varchar(50), @type varchar(50), @pgid varchar(50) as
if @type = 'ckbl_dasy'
begin
    select rydj.ckid, rydj.daid, isnull(jbzl.gwycf, 0) as gwycf, jbzl.ycfbh, jbzl.xm, jbzl.csrq, jbzl.nl, jbzl.lxdh, jbzl.yc, jbzl.cc, jbzl.mcyj, jbzl.ycq,
        jbzl.jdrq, jbzl.jdyy, jbzl.jdys, jbzl.hkdz_dqfhmc, jbzl.jtzz_dqfhmc, rydj.ryrq, rydj.ry_zd
    from sj_ycf_ck_rydj rydj left join sj_ycf_jbzl jbzl on jbzl.ycfid = rydj.daid and jbzl.yhid = rydj.yhid
    where rydj.yhid = @yhid and rydj.ckid = @ckid
end
else if @type = 'ckbl_hlpg'
begin
    select * from sj_ycf_ck_hlpg where yhid = @yhid and ckid = @ckid and zt = 0 order by pgrq desc
end
else if @type = 'ckbl_fxpg'
begin
    select N'自理能力' as pgmc, bi_pgrq as pgrq, bi_pgzf as pgzf, bi_pgdj as pgdj, bi_pgys as pgys from sj_ycf_ck_pgb_bi where yhid = @yhid and ckid = @ckid and pgid = @pgid and zt = 0
    union all select N'跌倒', dd_pgrq, dd_pgzf, dd_pgdj, dd_pgys from sj_ycf_ck_pgb_dd where yhid = @yhid and ckid = @ckid and pgid = @pgid and zt = 0
    union all select N'压疮', yc_pgrq, yc_pgzf, yc_pgdj, yc_pgys from sj_ycf_ck_pgb_yc where yhid = @yhid and ckid = @ckid and pgid = @pgid and zt = 0
    union all select N'导管', dg_pgrq, dg_pgzf, dg_pgdj, dg_pgys from sj_ycf_ck_pgb_dg where yhid = @yhid and ckid = @ckid and pgid = @pgid and zt = 0
    union all select N'VTE', vte_pgrq, vte_pgzf, vte_pgdj, vte_pgys from sj_ycf_ck_pgb_vte where yhid = @yhid and ckid = @ckid and pgid = @pgid and zt = 0
    union all select N'疼痛', tt_pgrq, tt_pgzf, tt_pgdj, tt_pgys from sj_ycf_ck_pgb_tt where yhid = @yhid and ckid = @ckid and pgid = @pgid and zt = 0
end
else if @type = 'ckbl_hljh'
begin
    select * from sj_ycf_ck_hljh where yhid = @yhid and ckid = @ckid and zt = 0 order by jhrq desc
end
else if @type = 'ckbl_hlcf'
begin
    select * from sj_ycf_ck_hlcf where yhid = @yhid and ckid = @ckid and zt = 0 order by cfsj desc
end
else if @type = 'ckbl_hljl'
begin
    select * from sj_ycf_ck_hljl where yhid = @yhid and ckid = @ckid and zt = 0 order by hlsj desc
end
else if @type = 'ckbl_yszd'
begin
    select * from sj_ycf_ck_yszd where yhid = @yhid and ckid = @ckid and zt = 0 order by zdrq desc
end
else if @type = 'ckbl_ccjl'
begin
    select * from sj_ycf_ck_ccjl where yhid = @yhid and ckid = @ckid and zt = 0 order by kssj asc
end
else if @type = 'ckbl_fmdj'
begin
    select fmdj.*, grxx.xm, rydj.ry_zyh, rydj.ry_bch, grxx.ycs_yc, grxx.ycs_cc, dbo.fun_ycf_getgwys(rydj.daid) as gwys
    from sj_ycf_ck_fmdj fmdj
    inner join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
    inner join sj_fybj_grxx grxx on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid
    where fmdj.yhid = @yhid and fmdj.ckid = @ckid and fmdj.zt = 0
end
else if @type = 'ckbl_chfs'
begin
    select * from sj_ycf_chfs_cffs where yhid = @yhid and ckid = @ckid and zt = 0 order by sfrq asc
end
else if @type = 'ckbl_sshcd'
begin
    select * from sj_ycf_ck_sshcd where yhid = @yhid and ckid = @ckid and zt = 0 order by ssrq asc
end
else if @type = 'ckbl_twt'
begin
    select distinct convert(varchar(10), hlsj, 120) as hlsj from sj_ycf_ck_hljl where yhid = @yhid and ckid = @ckid and zt = 0 order by hlsj asc
end
else if @type = 'ckbl_cct'
begin
    select ccid, ccmc, kssj as inspectTime, gk_dx as gjkd, gg as ttxj, xy1 as systolicPressure, xy2 as diastolicPressure, gsjxsj as contractionsTime,
        gscxsj as contractionsTimes, gcjcz as processRecord, jlr as autograph
    from sj_ycf_ck_ccjl where yhid = @yhid and ckid = @ckid and zt = 0 order by kssj asc
end
else
begin
    select ckid from sj_ycf_ck_rydj where 1 = 0
end
GO
-- 产房(ks_cf), 病区二病区的病床; 权限: 张医生(czy01)与李护士(czy02)
insert into dm_xtgl_dwdm_bmks (ksid, yhid, dwid, mc) values ('ks_cf', 'yh01', 'dw01', N'产房')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_zy1', 'bc_zy1', N'二病区', '01', N'已入住')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_zy2', 'bc_zy2', N'二病区', '02', N'已入住')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_zy3', 'bc_zy3', N'二病区', '03', N'空闲')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_zy4', 'bc_zy4', N'二病区', '04', N'已入住')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_zy5', 'bc_zy5', N'二病区', '05', N'已入住')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_zy6', 'bc_zy6', N'二病区', '06', N'空闲')
GO
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) select czyid, mkid, czfs from (
    select 'sj_ycf_ck_rydj' as mkid, 'permit' as czfs union all select 'sj_ycf_ck_rydj', 'edit'
    union all select 'sj_ycf_ck_zygzt', 'browse'
    union all select 'sj_ycf_ck_ccjl', 'edit' union all select 'sj_ycf_ck_ccjl', 'delete'
    union all select 'sj_ycf_ck_ccjl_jjjl', 'permit' union all select 'sj_ycf_ck_ccjl_jjjl', 'delete'
    union all select 'sj_ycf_ck_fmdj', 'edit' union all select 'sj_ycf_ck_fmdj', 'browse') m
    cross join (select 'czy01' as czyid union all select 'czy02') c
GO
-- 病人: 刘芳(ck_zy1, 临产, 高危 瘢痕子宫), 周丽(ck_zy2, 前天8点入院, 昨天双胎顺产, 产后, 各项护理、病历记录), 蒙燕(ck_zy3, 已出院),
-- 蓝静(ck_zy4, 三天前单胎分娩, 新生儿未登记), 韦红(ck_zy5, 第一产程, 有待执行医嘱); 都在产科病区(ks_bq), 床位医生张医生, 责任护士李护士
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, ycs_yc, ycs_cc, hkdz_arrdqid, hkdz_dqid, hkdz_dqfhmc, jtzz_arrdqid, jtzz_dqid, jtzz_dqfhmc, jtzz_mx, dwid, zt, last_modified)
    values ('yh01', 'gr_zy1', N'刘芳', N'女', N'居民身份证', '450103199405050026', '1994-05-05', 2, 0, '450000,450100,450103', '450103', N'广西壮族自治区南宁市青秀区',
        '450000,450100,450103', '450103', N'广西壮族自治区南宁市青秀区', N'民族大道8号', 'dw01', 0, getdate())
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, ycs_yc, ycs_cc, hkdz_arrdqid, hkdz_dqid, hkdz_dqfhmc, jtzz_arrdqid, jtzz_dqid, jtzz_dqfhmc, jtzz_mx, dwid, zt, last_modified)
    values ('yh01', 'gr_zy2', N'周丽', N'女', N'居民身份证', '450103199208080044', '1992-08-08', 1, 1, '450000,450100,450103', '450103', N'广西壮族自治区南宁市青秀区',
        '450000,450100,450103', '450103', N'广西壮族自治区南宁市青秀区', N'竹溪大道3号', 'dw01', 0, getdate())
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, ycs_yc, ycs_cc, dwid, zt, last_modified)
    values ('yh01', 'gr_zy3', N'蒙燕', N'女', N'居民身份证', '450103199102020065', '1991-02-02', 1, 1, 'dw01', 0, getdate())
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, ycs_yc, ycs_cc, hkdz_arrdqid, hkdz_dqid, hkdz_dqfhmc, jtzz_arrdqid, jtzz_dqid, jtzz_dqfhmc, jtzz_mx, dwid, zt, last_modified)
    values ('yh01', 'gr_zy4', N'蓝静', N'女', N'居民身份证', '450103199603030081', '1996-03-03', 1, 1, '450000,450100,450103', '450103', N'广西壮族自治区南宁市青秀区',
        '450000,450100,450103', '450103', N'广西壮族自治区南宁市青秀区', N'长湖路5号', 'dw01', 0, getdate())
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, ycs_yc, ycs_cc, dwid, zt, last_modified)
    values ('yh01', 'gr_zy5', N'韦红', N'女', N'居民身份证', '450103199707070103', '1997-07-07', 1, 0, 'dw01', 0, getdate())
GO
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, kh, xm, sfz_hm, csrq, lxdh, yc, cc, mcyj, ycq, jdrq, jdyyid, jdyy, dwid, gsd_dqid, hkdz_dqid, jtzz_dqid,
        jd, ja, ckdj, sbsc, gwycf, ycfsw, dqfl, zt, last_modified)
    values ('yh01', 'ycf_zy1', 'gr_zy1', '2501010011', 'K_zy1', N'刘芳', '450103199405050026', '1994-05-05', '13900000011', 2, 0,
        dateadd(day, -275, getdate()), dateadd(day, 5, getdate()), dateadd(day, -200, getdate()), 'dw01', N'妇幼保健院', 'dw01', '450103', '450103', '450103',
        1, 0, 0, 0, 1, 0, N'否', 0, getdate())
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, kh, xm, sfz_hm, csrq, lxdh, yc, cc, mcyj, ycq, jdrq, jdyyid, jdyy, dwid, gsd_dqid, hkdz_dqid, jtzz_dqid,
        jd, ja, ckdj, ckdj_fmrq, sbsc, gwycf, ycfsw, dqfl, zt, last_modified)
    values ('yh01', 'ycf_zy2', 'gr_zy2', '2501010012', 'K_zy2', N'周丽', '450103199208080044', '1992-08-08', '13900000012', 1, 0,
        dateadd(day, -262, getdate()), dateadd(day, 18, getdate()), dateadd(day, -190, getdate()), 'dw01', N'妇幼保健院', 'dw01', '450103', '450103', '450103',
        1, 0, 1, dateadd(minute, -1590, getdate()), 0, 0, 0, N'否', 0, getdate())
insert into sj_ycf_jbzl (yhid, ycfid, grid, ycfbh, kh, xm, sfz_hm, csrq, lxdh, yc, cc, mcyj, ycq, jdrq, jdyyid, jdyy, dwid, gsd_dqid, hkdz_dqid, jtzz_dqid,
        jd, ja, ckdj, ckdj_fmrq, sbsc, gwycf, ycfsw, dqfl, zt, last_modified)
    values ('yh01', 'ycf_zy4', 'gr_zy4', '2501010014', 'K_zy4', N'蓝静', '450103199603030081', '1996-03-03', '13900000014', 1, 0,
        dateadd(day, -276, getdate()), dateadd(day, 4, getdate()), dateadd(day, -180, getdate()), 'dw01', N'妇幼保健院', 'dw01', '450103', '450103', '450103',
        1, 0, 1, dateadd(day, -3, getdate()), 0, 0, 0, N'否', 0, getdate())
insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, dwid, gldwid, gwjdrq, gwjdyyid, topcolor, gwja, gwzg, zt, last_modified)
    values ('yh01', 'gw_zy1', 'ycf_zy1', 'dw01', 'dw01', dateadd(day, -100, getdate()), 'dw01', 'yellow', 0, 0, 0, getdate())
insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, dwid, gwys, fxyz2, zg, zt, last_modified) values ('yh01', 'ys_zy1', 'gw_zy1', 'dw01', N'瘢痕子宫', 20, 0, 0, getdate())
GO
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, jzkh, ry_zyh, ryrq, ryfs, brly, ryksid, ryksmc, ry_bcid, ry_bfh, ry_bch, ry_zd, cwysid, cwys, zrhsid, zrhs,
        bqdj, hljb, process, mcyj, ry_yc_gw, cy, fmdj, hlpg, zt, last_modified)
    values ('yh01', 'ck_zy1', 'ycf_zy1', 'gr_zy1', 'dw01', 'K_zy1', '204000000011', dateadd(day, -1, getdate()), N'步行', N'门诊', 'ks_bq', N'产科病区', 'bc_zy1', N'二病区', '01',
        N'孕39+2周,瘢痕子宫', 'ry01', N'张医生', 'ry02', N'李护士', N'三级', N'二级护理', N'临产', dateadd(day, -275, getdate()), 1, 0, 0, 0, 0, getdate())
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, jzkh, ry_zyh, ryrq, ryfs, brly, ryksid, ryksmc, ry_bcid, ry_bfh, ry_bch, ry_zd, cwysid, cwys, zrhsid, zrhs,
        bqdj, hljb, process, mcyj, ry_yc_gw, cy, fmdj, fmrq, hlpg, pgid, zdid, tt_fxpg_zf, zt, last_modified)
    values ('yh01', 'ck_zy2', 'ycf_zy2', 'gr_zy2', 'dw01', 'K_zy2', '204000000012', dateadd(hour, 8, dateadd(day, -2, convert(varchar(10), getdate(), 120))), N'步行', N'门诊', 'ks_bq', N'产科病区', 'bc_zy2', N'二病区', '02',
        N'孕37+2周,双胎妊娠', 'ry01', N'张医生', 'ry02', N'李护士', N'二级', N'一级护理', N'产后', dateadd(day, -262, getdate()), 0, 0, 1, dateadd(minute, -1590, getdate()),
        1, 'pg_zy2', 'zd_zy2', 3, 0, getdate())
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, ry_zyh, ryrq, ryksid, ryksmc, ry_zd, cwysid, cwys, zrhsid, zrhs, process, cy, cy_rq, fmdj, hlpg, zt, last_modified)
    values ('yh01', 'ck_zy3', N'未建档', 'gr_zy3', 'dw01', '204000000013', dateadd(day, -6, getdate()), 'ks_bq', N'产科病区', N'先兆流产', 'ry01', N'张医生', 'ry02', N'李护士',
        N'出院', 1, dateadd(day, -1, getdate()), 0, 1, 0, dateadd(day, -1, getdate()))
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, jzkh, ry_zyh, ryrq, ryksid, ryksmc, ry_bcid, ry_bfh, ry_bch, ry_zd, cwysid, cwys, zrhsid, zrhs,
        bqdj, hljb, process, mcyj, ry_yc_gw, cy, fmdj, fmrq, hlpg, zt, last_modified)
    values ('yh01', 'ck_zy4', 'ycf_zy4', 'gr_zy4', 'dw01', 'K_zy4', '204000000014', dateadd(day, -4, getdate()), 'ks_bq', N'产科病区', 'bc_zy4', N'二病区', '04', N'孕39周,入院待产',
        'ry01', N'张医生', 'ry02', N'李护士', N'三级', N'三级护理', N'产后', dateadd(day, -276, getdate()), 0, 0, 1, dateadd(day, -3, getdate()), 1, 0, getdate())
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, ry_zyh, ryrq, ryksid, ryksmc, ry_bcid, ry_bfh, ry_bch, ry_zd, cwysid, cwys, zrhsid, zrhs,
        bqdj, hljb, process, ry_yc_gw, cy, fmdj, hlpg, zt, last_modified)
    values ('yh01', 'ck_zy5', N'未建档', 'gr_zy5', 'dw01', '204000000015', dateadd(hour, -10, getdate()), 'ks_bq', N'产科病区', 'bc_zy5', N'二病区', '05', N'孕40周,临产',
        'ry01', N'张医生', 'ry02', N'李护士', N'三级', N'二级护理', N'第一产程', 0, 0, 0, 0, 0, getdate())
GO
-- 分娩: 周丽 26.5 小时前双胎顺产(两名新生儿), 蓝静三天前单胎顺产
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, dwid, fmsj, fmyz, fmyz2, ts, ts2, fmfs, ysqk_q, ysqk_q_liang, hyqk, hylscd, gjls, jsys, jsysid, jsyy, jsyyid, zdys, zdysid,
        wjqk, wjqk_zz, zg, csddfl, tpmc, zt, last_modified)
    values ('yh01', 'ck_zy2', 'gr_zy2', 'dw01', dateadd(minute, -1590, getdate()), '37+3', 37, N'双胎', 2, N'阴道自然分娩', N'清', 300, N'裂伤', N'I度裂伤', N'无',
        N'张医生', 'ry01', N'妇幼保健院', 'dw01', N'张医生', 'ry01', N'产后出血', N'宫缩乏力', N'平安', N'区县级医院', 1, 0, getdate())
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, dwid, fmsj, fmyz, fmyz2, ts, ts2, fmfs, ysqk_q, hyqk, hylscd, gjls, jsys, jsysid, jsyy, jsyyid, zg, zt, last_modified)
    values ('yh01', 'ck_zy4', 'gr_zy4', 'dw01', dateadd(day, -3, getdate()), '39+1', 39, N'单胎', 1, N'阴道自然分娩', N'清', N'完整', N'无', N'无',
        N'张医生', 'ry01', N'妇幼保健院', 'dw01', N'平安', 0, getdate())
GO
-- 周丽的产程: 第一产程 36 小时前, 第二产程 27 小时前, 第三产程 26.5 小时前, 第四产程 26 小时 20 分前及其末次记录 24 小时 20 分前; 韦红的第一产程 3 小时前
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, dwid, ccmc, ksbz, kssj, jlsj, jlr, jlrid, gk_dx, gsqd, tm, xy1, xy2, zt, last_modified)
    values ('yh01', 'cc_zy21', 'ck_zy2', 'gr_zy2', 'dw01', N'第一产程', N'开始规律宫缩', dateadd(minute, -2160, getdate()), dateadd(minute, -2160, getdate()), N'李护士', 'ry02', 3, '30', N'未破', 120, 80, 0, getdate())
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, dwid, ccmc, ksbz, kssj, jlsj, jlr, jlrid, gk_dx, tm, tm_pmsj, tm_pmfs, zt, last_modified)
    values ('yh01', 'cc_zy22', 'ck_zy2', 'gr_zy2', 'dw01', N'第二产程', N'宫口开大10cm', dateadd(minute, -1620, getdate()), dateadd(minute, -1620, getdate()), N'李护士', 'ry02', 10, N'已破', dateadd(minute, -1700, getdate()), N'自破', 0, getdate())
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, dwid, ccmc, ksbz, kssj, jlsj, jlr, jlrid, zt, last_modified)
    values ('yh01', 'cc_zy23', 'ck_zy2', 'gr_zy2', 'dw01', N'第三产程', N'胎盘娩出', dateadd(minute, -1590, getdate()), dateadd(minute, -1590, getdate()), N'李护士', 'ry02', 0, getdate())
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, dwid, ccmc, ksbz, kssj, jlsj, jlr, jlrid, gsqd, cxl, zt, last_modified)
    values ('yh01', 'cc_zy24', 'ck_zy2', 'gr_zy2', 'dw01', N'第四产程', N'产后观察', dateadd(minute, -1580, getdate()), dateadd(minute, -1580, getdate()), N'李护士', 'ry02', '40', 150, 0, getdate())
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, dwid, ccmc, ksbz, kssj, jlsj, jlr, jlrid, gsqd, cxl, zt, last_modified)
    values ('yh01', 'cc_zy25', 'ck_zy2', 'gr_zy2', 'dw01', N'第四产程', N'产后观察', dateadd(minute, -1460, getdate()), dateadd(minute, -1460, getdate()), N'李护士', 'ry02', '40', 50, 0, getdate())
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, dwid, ccmc, ksbz, kssj, jlsj, jlr, jlrid, gk_dx, tm, zt, last_modified)
    values ('yh01', 'cc_zy51', 'ck_zy5', 'gr_zy5', 'dw01', N'第一产程', N'开始规律宫缩', dateadd(hour, -3, getdate()), dateadd(hour, -3, getdate()), N'李护士', 'ry02', 4, N'未破', 0, getdate())
insert into sj_ycf_cqjc_teqk (yhid, sjid, ycfid, dyb, dybid, dwid, tfw, tx, xl, zt, last_modified) values ('yh01', 'te_zy21', 'ycf_zy2', 'sj_ycf_ck_ccjl', 'cc_zy21', 'dw01', 'LOA', '140', '140', 0, getdate())
insert into sj_ycf_cqjc_teqk (yhid, sjid, ycfid, dyb, dybid, dwid, tfw, tx, xl, zt, last_modified) values ('yh01', 'te_zy22', 'ycf_zy2', 'sj_ycf_ck_ccjl', 'cc_zy21', 'dw01', 'ROA', '145', '145', 0, getdate())
GO
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, tc, xm, xb, cssj, csyz, tz, sc, aspf_1, aspf_5, aspf_10, aspf_zf, csjj, xsezx, xsesw, csqx, kjm, ygmyqdb, qxys, zz, zt, last_modified)
    values ('yh01', 'et_zy21', 'ck_zy2', '1', N'周丽之子一', N'男', dateadd(minute, -1592, getdate()), '37+3', 2600, '47', '9', '10', '10', '29', N'活产', 0, 0, 0, N'已接种', N'已接种', N'无', N'否', 0, getdate())
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, tc, xm, xb, cssj, csyz, tz, sc, aspf_1, aspf_5, aspf_10, aspf_zf, csjj, xsezx, xsesw, csqx, kjm, ygmyqdb, qxys, zz, zt, last_modified)
    values ('yh01', 'et_zy22', 'ck_zy2', '2', N'周丽之子二', N'女', dateadd(minute, -1590, getdate()), '37+3', 2450, '46', '8', '9', '10', '27', N'活产', 1, 0, 0, N'已接种', N'已接种', N'无', N'否', 0, getdate())
GO
-- 周丽的护理评估(出血、新生儿、疼痛)、护理计划、查房、护理记录(入院那天10点的及其后的: 出入量、导管、新生儿护理)、诊断及其就诊、产后访视、手术核查、过敏史
insert into sj_ycf_ck_hlpg (yhid, pgid, ckid, grid, dwid, pgrq, pgsd, pgys, pgysid, zt, last_modified)
    values ('yh01', 'pg_zy2', 'ck_zy2', 'gr_zy2', 'dw01', dateadd(hour, -25, getdate()), N'产后', N'李护士', 'ry02', 0, getdate())
insert into sj_ycf_ck_hlpg_chpg (yhid, pgid, ckid, grid, dwid, zgss, ydcx, zt, last_modified) values ('yh01', 'pg_zy2', 'ck_zy2', 'gr_zy2', 'dw01', N'良好', 150, 0, getdate())
insert into sj_ycf_ck_hlpg_xsepg (yhid, pgid, etid, dwid, tw, wyfs, zt, last_modified) values ('yh01', 'pg_zy2', 'et_zy21', 'dw01', 36.6, N'母乳喂养', 0, getdate())
insert into sj_ycf_ck_pgb_tt (yhid, ttid, ckid, grid, dwid, pgid, tt_pgrq, tt_pgzf, tt_pgdj, tt_pgys, tt_pgysid, zt, last_modified)
    values ('yh01', 'tt_zy2', 'ck_zy2', 'gr_zy2', 'dw01', 'pg_zy2', dateadd(hour, -20, getdate()), 3, N'轻度疼痛', N'李护士', 'ry02', 0, getdate())
insert into sj_ycf_ck_hljh (yhid, jhid, ckid, grid, dwid, zdid, jhrq, hlwt, hlmb, hlcs, jhr, jhrid, zt, last_modified)
    values ('yh01', 'jh_zy2', 'ck_zy2', 'gr_zy2', 'dw01', 'zd_zy2', dateadd(hour, -19, getdate()), N'产后出血风险', N'出血量减少', N'按摩子宫', N'李护士', 'ry02', 0, getdate())
insert into sj_ycf_ck_hlcf (yhid, cfid, ckid, grid, dwid, cfsj, cflb, cftm, ldr, ldrid, zt, last_modified)
    values ('yh01', 'cf_zy2', 'ck_zy2', 'gr_zy2', 'dw01', dateadd(hour, -18, getdate()), N'临床护理查房', N'双胎产后护理', N'李护士', 'ry02', 0, getdate())
insert into sj_ycf_ck_hljl (yhid, hlid, ckid, grid, dwid, hlsj, hlsj_xc, gs, xy1, xy2, tz_tw, tz_mb, tz_hx, hlhs, hlhsid, zt, last_modified)
    values ('yh01', 'hl_zy21', 'ck_zy2', 'gr_zy2', 'dw01', dateadd(hour, 10, dateadd(day, -2, convert(varchar(10), getdate(), 120))), dateadd(hour, -36, getdate()), N'规律', 118, 76, 36.5, 80, 18, N'李护士', 'ry02', 0, getdate())
insert into sj_ycf_ck_hljl (yhid, hlid, ckid, grid, dwid, hlsj, hlsj_xc, pq, jsqk, xy1, xy2, tz_tw, tz_mb, tz_hx, hlhs, hlhsid, zt, last_modified)
    values ('yh01', 'hl_zy22', 'ck_zy2', 'gr_zy2', 'dw01', dateadd(hour, -20, getdate()), dateadd(hour, -16, getdate()), N'已', N'半流质', 122, 78, 36.8, 84, 19, N'李护士', 'ry02', 0, getdate())
insert into sj_ycf_ck_hljl_crl (yhid, crid, ckid, hlid, dwid, jlsj, rl_mc, rl_liang, cl_ny, zt, last_modified)
    values ('yh01', 'cr_zy2', 'ck_zy2', 'hl_zy22', 'dw01', dateadd(hour, -20, getdate()), N'饮水', 500, 300, 0, getdate())
insert into sj_ycf_ck_hljl_dg (yhid, sjid, ckid, hlid, dwid, jlsj, dgmc, dgqk, zt, last_modified)
    values ('yh01', 'dg_zy2', 'ck_zy2', 'hl_zy22', 'dw01', dateadd(hour, -20, getdate()), N'导尿管', N'通畅', 0, getdate())
insert into sj_ycf_ck_hljl_xsehl (yhid, hlid, etid, dwid, dyb, dybid, hlsj, tz_tw, wyfs, zt, last_modified)
    values ('yh01', 'xh_zy2', 'et_zy21', 'dw01', 'sj_ycf_ck_hljl', 'hl_zy22', dateadd(hour, -20, getdate()), 36.7, N'母乳喂养', 0, getdate())
insert into sj_ycf_ck_yszd (yhid, zdid, ckid, grid, dwid, zdrq, zdys, zdysid, bqzd, bqdj, yz, yz_zx, hljh, zt, last_modified)
    values ('yh01', 'zd_zy2', 'ck_zy2', 'gr_zy2', 'dw01', dateadd(hour, -20, getdate()), N'张医生', 'ry01', N'双胎妊娠顺产后第1天', N'二级', 1, 0, 1, 0, getdate())
insert into sj_fybj_jzjl (yhid, jzid, dwid, grid, daid, jzkh, jzyyid, jzyy, jzksid, jzksmc, jzys, jzysid, jzlb, jzrq, dyb, dybid, zt, last_modified)
    values ('yh01', 'jz_zy2', 'dw01', 'gr_zy2', 'ycf_zy2', 'K_zy2', 'dw01', N'妇幼保健院', 'ks_bq', N'产科病区', N'张医生', 'ry01', N'住院诊断', dateadd(minute, -1, convert(varchar(10), getdate(), 120)), 'sj_ycf_ck_yszd', 'zd_zy2', 0, getdate())
insert into sj_ycf_chfs_cffs (yhid, fsid, ckid, ycfid, grid, dwid, sfrq, yyrq, fsys, fsysid, fsyy, fsyyid, ch42, zt, last_modified)
    values ('yh01', 'fs_zy2', 'ck_zy2', 'ycf_zy2', 'gr_zy2', 'dw01', dateadd(hour, -4, getdate()), dateadd(day, 1, getdate()), N'李护士', 'ry02', N'妇幼保健院', 'dw01', 0, 0, getdate())
insert into sj_et_xse_chfs (yhid, fsid, etid, mq_fsid, mq_ckid, mq_daid, mq_grid, dwid, sfrq, hd, zt, last_modified)
    values ('yh01', 'xf_zy2', 'et_zy21', 'fs_zy2', 'ck_zy2', 'ycf_zy2', 'gr_zy2', 'dw01', dateadd(hour, -4, getdate()), N'无黄疸', 0, getdate())
insert into sj_ycf_ck_sshcd (yhid, hcid, ckid, dwid, ssrq, ssfs, zt, last_modified) values ('yh01', 'hc_zy2', 'ck_zy2', 'dw01', dateadd(hour, -27, getdate()), N'会阴裂伤缝合术', 0, getdate())
insert into sj_ycf_ck_sshcd_mz (yhid, mzid, hcid, dwid, mz_brxx_qr, zt, last_modified) values ('yh01', 'mz_zy2', 'hc_zy2', 'dw01', 1, 0, getdate())
insert into sj_ycf_ck_sshcd_sq (yhid, sqid, hcid, dwid, sq_brxx_qr, zt, last_modified) values ('yh01', 'sq_zy2', 'hc_zy2', 'dw01', 1, 0, getdate())
insert into sj_ycf_ck_sshcd_sh (yhid, shid, hcid, dwid, sh_brxx_qr, zt, last_modified) values ('yh01', 'sh_zy2', 'hc_zy2', 'dw01', 1, 0, getdate())
insert into sj_fybj_gmsj (yhid, sjid, grid, dwid, mc, zt, last_modified) values ('yh01', 'gm_zy2', 'gr_zy2', 'dw01', N'青霉素', 0, getdate())
-- 韦红第一产程后的诊断(待执行医嘱)
insert into sj_ycf_ck_yszd (yhid, zdid, ckid, grid, dwid, zdrq, zdys, zdysid, bqzd, yz, yz_zx, hljh, zt, last_modified)
    values ('yh01', 'zd_zy5', 'ck_zy5', 'gr_zy5', 'dw01', dateadd(hour, -1, getdate()), N'张医生', 'ry01', N'第一产程活跃期', 1, 0, 0, 0, getdate())
GO
-- 交接: 周丽产房转病房(产房张医生填报, 待病区接收), 其先前的病房转待产室(已接收)
insert into sj_ycf_ck_ccjl_jjjl (yhid, jjid, ckid, grid, dwid, dyb, dybid, dybsm, tbsj, tbhs, tbhsid, tbksid, tbksmc, jsksid, jsksmc, xdbl, xdyp, jsqz, zt, last_modified)
    values ('yh01', 'jj_zy2', 'ck_zy2', 'gr_zy2', 'dw01', 'sj_ycf_ck_ccjl', 'cc_zy25', N'产房转病房', dateadd(minute, -1450, getdate()), N'张医生', 'ry01', 'ks_cf', N'产房',
        'ks_bq', N'产科病区', N'否', N'缩宫素', 0, 0, getdate())
insert into sj_ycf_ck_ccjl_jjjl (yhid, jjid, ckid, grid, dwid, dyb, dybid, dybsm, tbsj, tbhs, tbhsid, tbksid, tbksmc, jsksid, jsksmc, xdbl, jsqz, jsr, jsrid, jsjs, zt, last_modified)
    values ('yh01', 'jj_zy3', 'ck_zy2', 'gr_zy2', 'dw01', 'sj_ycf_ck_ccjl', 'cc_zy21', N'病房转待产室', dateadd(minute, -2100, getdate()), N'李护士', 'ry02', 'ks_bq', N'产科病区',
        'ks_cf', N'产房', N'是', 1, N'张医生', 'ry01', dateadd(minute, -2090, getdate()), 0, getdate())
GO
-- 青秀区产后访视由本院负责
insert into dm_xtgl_xzdq_pqyy (yhid, dqid, dwid, pqyylb, xzdqid, zt) values ('yh01', 'pq_zy1', 'dw01', '1', '450103', 0)
GO
update sj_fybj_grxx set ycs_pgc = 0, ycs_ssc = 0, ycs_ydzc = 0, ycs_zc = 0 where grid in ('gr_zy1', 'gr_zy2', 'gr_zy3', 'gr_zy4', 'gr_zy5')
update sj_ycf_ck_rydj set zl_fxpg = 0, dd_fxpg = 0, dg_fxpg = 0, tt_fxpg = 0, vte_fxpg = 0, yc_fxpg = 0 where ckid in ('ck_zy1', 'ck_zy2', 'ck_zy3', 'ck_zy4', 'ck_zy5')
-- 韦红已做护理评估, 尚无诊断
update sj_ycf_ck_rydj set hlpg = 1 where ckid = 'ck_zy5'
GO
-- 周丽之子一的阿普加评分
insert into sj_ycf_ck_xsedj_aspf (yhid, sjid, etid, pfsd, pfsj, zf) values ('yh01', 'as_zy21', 'et_zy21', N'1分钟', dateadd(minute, -1591, getdate()), 9)
insert into sj_ycf_ck_xsedj_aspf (yhid, sjid, etid, pfsd, pfsj, zf) values ('yh01', 'as_zy22', 'et_zy21', N'5分钟', dateadd(minute, -1587, getdate()), 10)
GO
-- 潘月(ck_zy6): 未建档, 两天前在产科二病区(ks_zy)单胎顺产, 待出院
insert into dm_xtgl_dwdm_bmks (ksid, yhid, dwid, mc) values ('ks_zy', 'yh01', 'dw01', N'产科二病区')
insert into sj_fybj_grxx (yhid, grid, xm, xb, sfz_lx, sfz_hm, csrq, ycs_yc, ycs_cc, jtzz_arrdqid, jtzz_dqid, jtzz_dqfhmc, dwid, zt, last_modified)
    values ('yh01', 'gr_zy6', N'潘月', N'女', N'居民身份证', '450103199910100021', '1999-10-10', 1, 1, '450000,450100,450103', '450103', N'广西壮族自治区南宁市青秀区', 'dw01', 0, getdate())
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, jzkh, ry_zyh, ryrq, ryksid, ryksmc, ry_zd, cwysid, cwys, zrhsid, zrhs, process, mcyj, cy, fmdj, fmrq, hlpg, zt, last_modified)
    values ('yh01', 'ck_zy6', N'未建档', 'gr_zy6', 'dw01', 'K_zy7', '204000000016', dateadd(day, -3, getdate()), 'ks_zy', N'产科二病区', N'孕39周,临产', 'ry01', N'张医生', 'ry02', N'李护士',
        N'产后', dateadd(day, -275, getdate()), 0, 1, dateadd(day, -2, getdate()), 1, 0, getdate())
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, dwid, fmsj, fmyz, fmyz2, ts, ts2, fmfs, jsys, jsysid, jsyy, jsyyid, zg, zt, last_modified)
    values ('yh01', 'ck_zy6', 'gr_zy6', 'dw01', dateadd(day, -2, getdate()), '39+1', 39, N'单胎', 1, N'阴道自然分娩', N'张医生', 'ry01', N'妇幼保健院', 'dw01', N'平安', 0, getdate())
GO
