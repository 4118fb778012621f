-- 高危孕产妇专案与管理台账: 操作员角色表, 函数, 视图, 过程, 及其起始数据
-- 操作员担任的角色: 09001 科长(收高危转入申请), 09002 高危管理确认人
create table dm_xtgl_qxgl_czyjs (
    czyid varchar(50) not null,
    jsid varchar(50) not null,
    primary key (czyid, jsid)
)
GO
-- 记录(表tjbmc的tjid)的第一张图片
create function dbo.fun_pub_loadimg(@yhid varchar(50), @tjbmc varchar(50), @tjid varchar(50)) returns nvarchar(500) as
begin return (select top 1 img from sj_photo_img where yhid = @yhid and tjbmc = @tjbmc and tjid = @tjid order by sjid) end
GO
-- 末次月经@mcyj到@rq的孕周: "周" 或 "周+天"
create function dbo.fun_ycf_getyz(@mcyj datetime, @rq datetime) returns varchar(20) as
begin return (select case when datediff(day, @mcyj, @rq) % 7 = 0 then convert(varchar(10), datediff(day, @mcyj, @rq) / 7)
    else convert(varchar(10), datediff(day, @mcyj, @rq) / 7) + '+' + convert(varchar(10), datediff(day, @mcyj, @rq) % 7) end) end
GO
-- 今天的孕周
create function dbo.fun_ycf_getdqyz(@mcyj datetime) returns varchar(20) as
begin return (select dbo.fun_ycf_getyz(@mcyj, getdate())) end
GO
-- 出生日期@csrq到@rq的周岁
create function dbo.fun_ycf_getsznl(@csrq datetime, @rq datetime) returns int as
begin return (select datediff(year, @csrq, @rq) - case when dateadd(year, datediff(year, @csrq, @rq), @csrq) > @rq then 1 else 0 end) end
GO
-- 档案在管高危专案的颜色
create function dbo.fun_ycf_gettopcolor(@ycfid varchar(50)) returns varchar(20) as
begin return (select top 1 topcolor from sj_ycf_gwycf where ycfid = @ycfid and zt = 0 and gwja = 0 and gwzg = 0 order by gwjdrq desc) end
GO
-- 专案最近一次随访约定的下次随访日期
create function dbo.fun_ycf_gwycf_lastsfxx(@gwycfid varchar(50), @yhid varchar(50)) returns table as
return (select top 1 yyrq from sj_ycf_gwycf_sfb where gwycfid = @gwycfid and yhid = @yhid and zt = 0 order by sfrq desc)
GO
-- 档案的基本情况
create view vw_ycf_jbqk as
select jbqk.* from sj_ycf_jbqk jbqk
GO
-- 个人的过敏(有过敏源时为'有')、手术(S)、输血(B)及其他疾病史, 病史询问记的既往史与父母家族史
create view vw_ycf_mzgzt_grxx as
select grxx.yhid, grxx.grid,
    (select string_agg(mc, ';') from sj_fybj_gmsj where grid = grxx.grid and yhid = grxx.yhid and zt = 0) as gmy,
    (select case when count(*) > 0 then N'有' end from sj_fybj_gmsj where grid = grxx.grid and yhid = grxx.yhid and zt = 0) as gms,
    (select string_agg(icd10_mc, ';') from sj_fybj_jbsj where grid = grxx.grid and yhid = grxx.yhid and zt = 0 and dl = 'S') as sss,
    (select string_agg(icd10_mc, ';') from sj_fybj_jbsj where grid = grxx.grid and yhid = grxx.yhid and zt = 0 and dl = 'B') as sxs,
    (select string_agg(icd10_mc, ';') from sj_fybj_jbsj where grid = grxx.grid and yhid = grxx.yhid and zt = 0 and isnull(dl, '') not in ('S', 'B')) as jbs,
    (select string_agg(bsmc, ';') from sj_fybj_bsjl where dyb = 'sj_fybj_grxx' and dybid = grxx.grid and yhid = grxx.yhid and zt = 0 and lbmc = 'jws') as jws,
    (select string_agg(bsmc, ';') from sj_fybj_bsjl where dyb = 'sj_fybj_grxx' and dybid = grxx.grid and yhid = grxx.yhid and zt = 0 and lbmc = 'jzs_fq') as jzs_fq,
    (select string_agg(bsmc, ';') from sj_fybj_bsjl where dyb = 'sj_fybj_grxx' and dybid = grxx.grid and yhid = grxx.yhid and zt = 0 and lbmc = 'jzs_mq') as jzs_mq
from sj_fybj_grxx grxx
where grxx.zt = 0
GO
-- 专案及其管理台账、随访: 高危通知查询
create view vw_ycf_gwycf_rsfx as
select gwycf.yhid, gwycf.gwycfid, gwycf.ycfid, jbzl.grid, jbzl.xm, jbzl.sfz_hm, jbzl.jdrq, jbzl.ckdj, jbzl.ckdj_fmrq as fmsj, jbzl.ckdj_fmrq, jbzl.gwycf,
    (select top 1 rydj.ckid from sj_ycf_ck_rydj rydj where rydj.daid = gwycf.ycfid and rydj.yhid = gwycf.yhid and rydj.zt = 0 order by rydj.ryrq desc) as ckid,
    jbzl.hkdz_dqid, jbzl.jtzz_dqid, jbzl.gsd_dqid, gwycf.gwjdrq, gwycf.gwjb, gwycf.topcolor, gwycf.gldwid, gwycf.gldwmc,
    (select string_agg(gwys, ';') from sj_ycf_gwycf_gwys where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0 and zg = 0) as gwys,
    gltz.tzid, isnull(gltz.gl_zz, 0) as gl_zz, gltz.gl_zz_sj,
    gltz.gl_shi, gltz.gl_shi_qr, gltz.gl_shi_qr_dwid, gltz.gl_xian, gltz.gl_xian_qr, gltz.gl_xian_qr_dwid,
    gltz.gl_xiang, gltz.gl_xiang_qr, gltz.gl_xiang_qr_dwid, gltz.gl_cun, gltz.gl_cun_qr, gltz.gl_cun_qr_dwid,
    (select count(*) from sj_ycf_gwycf_sfb where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0) as sfcs,
    (select max(sfrq) from sj_ycf_gwycf_sfb where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0) as sfrq,
    (select top 1 yyrq from sj_ycf_gwycf_sfb where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0 order by sfrq desc) as yyrq
from sj_ycf_gwycf gwycf
    inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
    left join sj_ycf_gwycf_gltz gltz on gltz.gwycfid = gwycf.gwycfid and gltz.yhid = gwycf.yhid and gltz.zt = 0
where gwycf.zt = 0 and jbzl.zt = 0
GO
-- 高危专案台账(含已结案、已转归)
create view vw_gwycf_gwzg as
select gwycf.yhid, gwycf.gwycfid, gwycf.ycfid, gwycf.gldwid, gwycf.gldwmc, gwycf.gwjb, gwycf.topcolor as gwtopcolor, gwycf.gwjdrq,
    gwycf.gwjdyy, gwycf.gwjdys, gwycf.gwja, gwycf.gwzg, gwycf.gwqz,
    jbzl.grid, jbzl.xm, jbzl.sfz_hm, jbzl.ycq, jbzl.yc, jbzl.cc, jbzl.ckdj_fmrq as fmrq, jbzl.hkdz_dqid, jbzl.jtzz_dqid, jbzl.gsd_dqid,
    (select string_agg(gwys, ';') from sj_ycf_gwycf_gwys where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0) as gwys,
    (select max(sfrq) from sj_ycf_gwycf_sfb where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0) as last_sfrq,
    (select top 1 yyrq from sj_ycf_gwycf_sfb where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0 order by sfrq desc) as last_yyrq
from sj_ycf_gwycf gwycf
    inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
where gwycf.zt = 0 and jbzl.zt = 0
GO
-- 高危转诊单及其孕产妇
create view vw_ycf_gwycf_gwzz as
select gwzz.*, jbzl.xm, jbzl.sfz_hm, jbzl.ycfbh, jbzl.lxdh, gwycf.gwjb, gwycf.topcolor
from sj_ycf_gwycf_gwzz gwzz
    inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwzz.ycfid and jbzl.yhid = gwzz.yhid
    inner join sj_ycf_gwycf gwycf on gwycf.gwycfid = gwzz.gwycfid and gwycf.yhid = gwzz.yhid
where gwzz.zt = 0
GO
-- 管理台账的转入转出申请及其孕产妇
create view vw_ycf_gwycf_gltz_zd as
select zd.*, jbzl.xm, jbzl.sfz_hm, gwycf.gwjb, gwycf.topcolor
from sj_ycf_gwycf_gltz_zd zd
    inner join sj_ycf_jbzl jbzl on jbzl.ycfid = zd.ycfid and jbzl.yhid = zd.yhid
    inner join sj_ycf_gwycf gwycf on gwycf.gwycfid = zd.gwycfid and gwycf.yhid = zd.yhid
GO
-- 高危打印: 专案@gwycfid的孕产妇与专案(及状态为@gl_zz的管理台账), 随访, 分娩, 产后42天访视, 新生儿, 产后访视
create procedure proc_ycf_gwycf_print @gl_zz varchar(10), @yhid varchar(50), @gwycfid varchar(50) as
select jbzl.ycfid, jbzl.ycfbh, jbzl.xm, jbzl.sfz_hm, jbzl.lxdh, jbzl.ycq, jbzl.yc, jbzl.cc, dbo.fun_ycf_getsznl(jbzl.csrq, getdate()) as nl,
    gwycf.gwycfid, gwycf.gwjdrq, gwycf.gwjdyz, gwycf.gwjdyy, gwycf.gwjdys, gwycf.gwjb, gwycf.topcolor, gwycf.gldwmc, gwycf.glyd,
    (select string_agg(gwys, ';') from sj_ycf_gwycf_gwys where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0) as gwys,
    gltz.tzid, gltz.gl_zz, gltz.gl_zz_sj, gltz.gl_zz_yy
from sj_ycf_gwycf gwycf
    inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
    left join sj_ycf_gwycf_gltz gltz on gltz.gwycfid = gwycf.gwycfid and gltz.yhid = gwycf.yhid and gltz.zt = 0 and gltz.gl_zz = @gl_zz
where gwycf.gwycfid = @gwycfid and gwycf.yhid = @yhid;
select sjid, sfrq, yz, sffs, zs, sfsm, sfyy, sfys, yyrq from sj_ycf_gwycf_sfb where gwycfid = @gwycfid and yhid = @yhid and zt = 0 order by sfrq;
select fmdj.ckid, fmdj.fmsj, fmdj.fmfs, fmdj.fmyz, fmdj.ts, fmdj.jsyy, fmdj.jsys
from sj_ycf_ck_fmdj fmdj
    inner join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
    inner join sj_ycf_gwycf gwycf on gwycf.ycfid = rydj.daid and gwycf.yhid = rydj.yhid
where gwycf.gwycfid = @gwycfid and gwycf.yhid = @yhid and fmdj.zt = 0 and rydj.zt = 0;
select cffs.fsid, cffs.sfrq, cffs.jkqk, cffs.bqzd, cffs.fsyy, cffs.fsys
from sj_ycf_chfs_cffs cffs inner join sj_ycf_gwycf gwycf on gwycf.ycfid = cffs.ycfid and gwycf.yhid = cffs.yhid
where gwycf.gwycfid = @gwycfid and gwycf.yhid = @yhid and cffs.zt = 0 and cffs.ch42 = 1;
select xse.etid, xse.xm, xse.xb, xse.cssj, xse.tz, xse.sc, xse.csjj
from sj_ycf_ck_xsedj xse
    inner join sj_ycf_ck_rydj rydj on rydj.ckid = xse.ckid and rydj.yhid = xse.yhid
    inner join sj_ycf_gwycf gwycf on gwycf.ycfid = rydj.daid and gwycf.yhid = rydj.yhid
where gwycf.gwycfid = @gwycfid and gwycf.yhid = @yhid and xse.zt = 0 order by xse.cssj;
select cffs.fsid, cffs.sfrq, cffs.sffs, cffs.jkqk, cffs.bqzd, cffs.fsyy, cffs.fsys, cffs.ch42
from sj_ycf_chfs_cffs cffs inner join sj_ycf_gwycf gwycf on gwycf.ycfid = cffs.ycfid and gwycf.yhid = cffs.yhid
where gwycf.gwycfid = @gwycfid and gwycf.yhid = @yhid and cffs.zt = 0 order by cffs.sfrq
GO
-- 高危首页统计: 单位@dwid管理的专案在[@rq1, @rq2)中; @type datatotal 建档/随访/分娩/产后42天 各色人数, linechart 逐月数字,
-- tzxxdata 人员@ryid未读的提醒(tips)与消息(msg), 其他为期间建档的专案
create procedure proc_ycf_gwzx @type varchar(20), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @ryid varchar(50) as
if @type = 'datatotal'
begin
    select
        isnull(sum(jd), 0) as gwycf_jd_zs, isnull(sum(case when topcolor = 'yellow' then jd else 0 end), 0) as gwycf_jd_yellow,
        isnull(sum(case when topcolor = 'orange' then jd else 0 end), 0) as gwycf_jd_orange, isnull(sum(case when topcolor = 'red' then jd else 0 end), 0) as gwycf_jd_red,
        isnull(sum(case when topcolor = 'purple' then jd else 0 end), 0) as gwycf_jd_purple,
        isnull(sum(sf), 0) as gwycf_sf_zs, isnull(sum(case when topcolor = 'yellow' then sf else 0 end), 0) as gwycf_sf_yellow,
        isnull(sum(case when topcolor = 'orange' then sf else 0 end), 0) as gwycf_sf_orange, isnull(sum(case when topcolor = 'red' then sf else 0 end), 0) as gwycf_sf_red,
        isnull(sum(case when topcolor = 'purple' then sf else 0 end), 0) as gwycf_sf_purple,
        isnull(sum(fm), 0) as gwycf_fm_zs, isnull(sum(case when topcolor = 'yellow' then fm else 0 end), 0) as gwycf_fm_yellow,
        isnull(sum(case when topcolor = 'orange' then fm else 0 end), 0) as gwycf_fm_orange, isnull(sum(case when topcolor = 'red' then fm else 0 end), 0) as gwycf_fm_red,
        isnull(sum(case when topcolor = 'purple' then fm else 0 end), 0) as gwycf_fm_purple,
        isnull(sum(jc42), 0) as gwycf_jc42_zs, isnull(sum(case when topcolor = 'yellow' then jc42 else 0 end), 0) as gwycf_jc42_yellow,
        isnull(sum(case when topcolor = 'orange' then jc42 else 0 end), 0) as gwycf_jc42_orange, isnull(sum(case when topcolor = 'red' then jc42 else 0 end), 0) as gwycf_jc42_red,
        isnull(sum(case when topcolor = 'purple' then jc42 else 0 end), 0) as gwycf_jc42_purple
    from (
        select gwycf.topcolor,
            case when gwycf.gwjdrq >= @rq1 and (@rq2 = '' or gwycf.gwjdrq < @rq2) then 1 else 0 end as jd,
            case when exists (select 1 from sj_ycf_gwycf_sfb sfb where sfb.gwycfid = gwycf.gwycfid and sfb.yhid = gwycf.yhid and sfb.zt = 0
                and sfb.sfrq >= @rq1 and (@rq2 = '' or sfb.sfrq < @rq2)) then 1 else 0 end as sf,
            case when jbzl.ckdj = 1 and jbzl.ckdj_fmrq >= @rq1 and (@rq2 = '' or jbzl.ckdj_fmrq < @rq2) then 1 else 0 end as fm,
            case when exists (select 1 from sj_ycf_chfs_cffs cffs where cffs.ycfid = gwycf.ycfid and cffs.yhid = gwycf.yhid and cffs.zt = 0 and cffs.ch42 = 1
                and cffs.sfrq >= @rq1 and (@rq2 = '' or cffs.sfrq < @rq2)) then 1 else 0 end as jc42
        from sj_ycf_gwycf gwycf inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
        where gwycf.zt = 0 and gwycf.gldwid = @dwid
    ) t
end
else if @type = 'linechart'
begin
    select yf, sum(jd) as gwjdzs, sum(zg) as gwzgs, sum(sf) as gwsfcs, sum(zz) as gwzzcs,
        sum(case when topcolor = 'yellow' then jd else 0 end) as gwjdzs_yellow, sum(case when topcolor = 'orange' then jd else 0 end) as gwjdzs_orange,
        sum(case when topcolor = 'red' then jd else 0 end) as gwjdzs_red, sum(case when topcolor = 'purple' then jd else 0 end) as gwjdzs_purple,
        sum(jds) as jds, count(distinct case when sf = 1 then gwycfid end) as gwsfrs
    from (
        select month(gwjdrq) as yf, gwycfid, topcolor, 1 as jd, 0 as zg, 0 as sf, 0 as zz, 0 as jds from sj_ycf_gwycf
        where zt = 0 and gldwid = @dwid and gwjdrq >= @rq1 and (@rq2 = '' or gwjdrq < @rq2)
        union all
        select month(gwzgrq), gwycfid, topcolor, 0, 1, 0, 0, 0 from sj_ycf_gwycf
        where zt = 0 and gwzg = 1 and gldwid = @dwid and gwzgrq >= @rq1 and (@rq2 = '' or gwzgrq < @rq2)
        union all
        select month(sfb.sfrq), sfb.gwycfid, gwycf.topcolor, 0, 0, 1, 0, 0 from sj_ycf_gwycf_sfb sfb
            inner join sj_ycf_gwycf gwycf on gwycf.gwycfid = sfb.gwycfid and gwycf.yhid = sfb.yhid
        where sfb.zt = 0 and gwycf.zt = 0 and gwycf.gldwid = @dwid and sfb.sfrq >= @rq1 and (@rq2 = '' or sfb.sfrq < @rq2)
        union all
        select month(zcrq), gwycfid, '', 0, 0, 0, 1, 0 from sj_ycf_gwycf_gwzz
        where zt = 0 and zcdwid = @dwid and zcrq >= @rq1 and (@rq2 = '' or zcrq < @rq2)
        union all
        select month(jdrq), '', '', 0, 0, 0, 0, 1 from sj_ycf_jbzl
        where zt = 0 and dwid = @dwid and jdrq >= @rq1 and (@rq2 = '' or jdrq < @rq2)
            and not exists (select 1 from sj_ycf_gwycf gwycf where gwycf.ycfid = sj_ycf_jbzl.ycfid and gwycf.yhid = sj_ycf_jbzl.yhid and gwycf.zt = 0)
    ) t
    group by yf
    order by yf
end
else if @type = 'tzxxdata'
begin
    select tz.tzid, tz.bt, tz.nr, tz.fsr, tz.fsrq from sj_fybj_tzxx tz inner join sj_fybj_tzxx_yd yd on yd.tzid = tz.tzid and yd.yhid = tz.yhid
    where yd.ryid = @ryid and yd.yd = 0 and yd.zt = 0 and tz.zt = 0 and tz.xxlx = 'tips' order by tz.fsrq desc;
    select tz.tzid, tz.bt, tz.nr, tz.fsr, tz.fsrq from sj_fybj_tzxx tz inner join sj_fybj_tzxx_yd yd on yd.tzid = tz.tzid and yd.yhid = tz.yhid
    where yd.ryid = @ryid and yd.yd = 0 and yd.zt = 0 and tz.zt = 0 and tz.xxlx = 'msg' order by tz.fsrq desc
end
else
begin
    select gwycf.gwycfid, jbzl.xm, gwycf.gwjdrq, gwycf.gwjb, gwycf.topcolor
    from sj_ycf_gwycf gwycf inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
    where gwycf.zt = 0 and gwycf.gldwid = @dwid and gwycf.gwjdrq >= @rq1 and (@rq2 = '' or gwycf.gwjdrq < @rq2)
    order by gwycf.gwjdrq desc
end
GO
-- 起始数据. 单位: dw02 区妇幼(县级, 接收转诊), dw03 市妇幼(市级); 操作员 czy03 王医生(dw02, 县级, 科长与高危管理确认人),
-- czy04 赵主任(dw03, 市级, 高危管理确认人); czy01 张医生的高危权限, czy02 李护士没有
insert into dm_xtgl_dwdm (dwid, yhid, mc, dqid, dqid_xq, xzjb, yyjb, lxdh) values
    ('dw02', 'yh01', N'青秀区妇幼保健院', '450103', '450103', 4, N'二级甲等', '0771-5550202'),
    ('dw03', 'yh01', N'南宁市妇幼保健院', '450100', '450103', 3, N'三级甲等', '0771-5550303')
insert into dm_xtgl_dwdm_bmks (ksid, yhid, dwid, mc) values ('ks02', 'yh01', 'dw02', N'产科')
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm, lxdh) values
    ('ry03', 'yh01', 'dw02', 'ks02', N'王医生', '13900000003'),
    ('ry04', 'yh01', 'dw03', null, N'赵主任', '13900000004')
insert into dm_xtgl_qxgl_czy (czyid, yhid, dwid, ryid, czyjb) values ('czy03', 'yh01', 'dw02', 'ry03', 4), ('czy04', 'yh01', 'dw03', 'ry04', 3)
insert into dm_xtgl_qxgl_czyjs (czyid, jsid) values ('czy03', '09001'), ('czy03', '09002'), ('czy04', '09002')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values
    ('czy01', 'sj_ycf_gwycf', 'build'), ('czy01', 'sj_ycf_gwycf', 'edit'), ('czy01', 'sj_ycf_gwycf', 'delete'), ('czy01', 'sj_ycf_gwycf', 'browse'),
    ('czy01', 'sj_ycf_gwycf_gwys', 'edit'), ('czy01', 'sj_ycf_gwycf_gwys', 'delete'),
    ('czy01', 'sj_ycf_gwycf_zz', 'permit'), ('czy01', 'sj_ycf_gwycf_zz', 'edit'), ('czy01', 'sj_ycf_gwycf_gwzz', 'browse'),
    ('czy03', 'sj_ycf_gwycf', 'edit'), ('czy03', 'sj_ycf_gwycf', 'browse'), ('czy03', 'sj_ycf_gwycf_zz', 'permit'), ('czy03', 'sj_ycf_gwycf_zz', 'edit'),
    ('czy04', 'sj_ycf_gwycf', 'edit'), ('czy04', 'sj_ycf_gwycf', 'browse')
-- 高危因素字典: 颜色(ys)依 黄、橙、红、紫 加重, 级别(jb); 6030101 为 60301 的子因素
insert into dm_xtgl_ycf_gwys (yhid, dm, dm_f, gd, hc, jb, mc, pf, ys, zx, zt) values
    ('yh01', '101', null, 1, 0, N'低风险', N'年龄≥35岁', 1, 'yellow', 0, 0),
    ('yh01', '201', null, 0, 0, N'高风险', N'妊娠期高血压', 5, 'red', 0, 0),
    ('yh01', '60301', null, 0, 1, N'较高风险', N'乙型病毒性肝炎', 3, 'orange', 0, 0),
    ('yh01', '6030101', '60301', 0, 0, N'较高风险', N'乙肝表面抗原阳性', 3, 'orange', 1, 0),
    ('yh01', '701', null, 1, 0, N'传染性疾病', N'梅毒', 5, 'purple', 0, 0),
    ('yh01', '704', null, 1, 0, N'传染性疾病', N'艾滋病病毒感染', 5, 'purple', 0, 0)
-- 孕产妇: gr01 陈丽(40岁, HIV、梅毒阳性, 尚无专案, 昨天产检), gr02..gr08 各有一个专案
insert into sj_fybj_grxx (yhid, grid, xm, sfz_hm, csrq, xb, zt) values
    ('yh01', 'gr01', N'陈丽', '450103198603100021', '1986-03-10', N'女', 0),
    ('yh01', 'gr02', N'刘芳', '450103199002020022', '1990-02-02', N'女', 0),
    ('yh01', 'gr03', N'黄敏', '450103199103030023', '1991-03-03', N'女', 0),
    ('yh01', 'gr04', N'周婷', '450103199304040024', '1993-04-04', N'女', 0),
    ('yh01', 'gr05', N'吴静', '450103199405050025', '1994-05-05', N'女', 0),
    ('yh01', 'gr06', N'郑雪', '450103199506060026', '1995-06-06', N'女', 0),
    ('yh01', 'gr07', N'孙丽', '450103199607070027', '1996-07-07', N'女', 0),
    ('yh01', 'gr08', N'何娟', '450103198708080028', '1987-08-08', N'女', 0)
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, sfz_hm, kh, ycfbh, lxdh, csrq, mcyj, ycq, yc, cc, jdrq, dwid, hkdz_dqid, jtzz_dqid, gsd_dqid,
    ckdj, ckdj_fmrq, ja, gwycf, sbsc, sbsc_hiv_jg, sbsc_tp_jg, sbsc_hbsag, zt, last_modified) values
    ('yh01', 'yc01', 'gr01', N'陈丽', '450103198603100021', 'K001', 'YCF001', '13800000001', '1986-03-10', dateadd(day, -140, getdate()), dateadd(day, 140, getdate()), 1, 0, dateadd(day, -60, getdate()), 'dw01', '450103', '450103', '450103', 0, null, 0, 0, 1, N'阳性', N'阳性(+)', N'阴性', 0, getdate()),
    ('yh01', 'yc02', 'gr02', N'刘芳', '450103199002020022', 'K002', 'YCF002', '13800000002', '1990-02-02', dateadd(day, -168, getdate()), dateadd(day, 112, getdate()), 2, 1, dateadd(day, -90, getdate()), 'dw01', '450103', '450103', '450103', 0, null, 0, 1, 1, N'阳性', N'阴性', N'阳性', 0, getdate()),
    ('yh01', 'yc03', 'gr03', N'黄敏', '450103199103030023', 'K003', 'YCF003', '13800000003', '1991-03-03', dateadd(day, -150, getdate()), dateadd(day, 130, getdate()), 1, 0, dateadd(day, -80, getdate()), 'dw01', '450103', '450103', '450103', 0, null, 0, 1, 0, null, null, null, 0, getdate()),
    ('yh01', 'yc04', 'gr04', N'周婷', '450103199304040024', 'K004', 'YCF004', '13800000004', '1993-04-04', dateadd(day, -126, getdate()), dateadd(day, 154, getdate()), 1, 0, dateadd(day, -70, getdate()), 'dw01', '450103', '450103', '450103', 0, null, 0, 1, 1, N'阳性', N'阴性', N'阴性', 0, getdate()),
    ('yh01', 'yc05', 'gr05', N'吴静', '450103199405050025', 'K005', 'YCF005', '13800000005', '1994-05-05', dateadd(day, -112, getdate()), dateadd(day, 168, getdate()), 1, 0, dateadd(day, -50, getdate()), 'dw01', '450103', '450103', '450103', 0, null, 0, 1, 1, N'阴性', N'阳性', N'阴性', 0, getdate()),
    ('yh01', 'yc06', 'gr06', N'郑雪', '450103199506060026', 'K006', 'YCF006', '13800000006', '1995-06-06', dateadd(day, -98, getdate()), dateadd(day, 182, getdate()), 1, 0, dateadd(day, -40, getdate()), 'dw01', '450103', '450103', '450103', 0, null, 0, 1, 0, null, null, null, 0, getdate()),
    ('yh01', 'yc07', 'gr07', N'孙丽', '450103199607070027', 'K007', 'YCF007', '13800000007', '1996-07-07', dateadd(day, -84, getdate()), dateadd(day, 196, getdate()), 1, 0, dateadd(day, -30, getdate()), 'dw01', '450103', '450103', '450103', 0, null, 0, 1, 0, null, null, null, 0, getdate()),
    ('yh01', 'yc08', 'gr08', N'何娟', '450103198708080028', 'K008', 'YCF008', '13800000008', '1987-08-08', dateadd(day, -290, getdate()), dateadd(day, -10, getdate()), 2, 1, dateadd(day, -200, getdate()), 'dw01', '450103', '450103', '450103', 1, dateadd(day, -10, getdate()), 0, 1, 0, null, null, null, 0, getdate())
insert into sj_ycf_jbqk (yhid, ycfid, dwid, zt) values ('yh01', 'yc02', 'dw01', 0)
-- 陈丽昨天的产前检查及其就诊记录
insert into sj_ycf_cqjc (yhid, sjid, ycfid, jcrq, yz, zs, zdyy, zdyyid, zdys, zdysid, yyrq, dwid, zt) values
    ('yh01', 'cq01', 'yc01', dateadd(day, -1, getdate()), '19+6', N'无不适', N'妇幼保健院', 'dw01', N'张医生', 'ry01', dateadd(day, 13, getdate()), 'dw01', 0)
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dyb, dybid, jzrq, jzyyid, jzyy, jzysid, jzys, zdjl, dwid, zt) values
    ('yh01', 'jz01', 'gr01', 'yc01', 'sj_ycf_cqjc', 'cq01', dateadd(day, -1, getdate()), 'dw01', N'妇幼保健院', 'ry01', N'张医生', N'孕20周, HIV、梅毒筛查阳性, 转高危管理', 'dw01', 0)
-- 专案: gw02 刘芳(编辑、确诊、查看、打印), gw03 黄敏(删除因素), gw04 周婷(因素转归), gw05 吴静(删除专案), gw06 郑雪(转诊),
-- gw07 孙丽(已发出的转诊), gw08 何娟(已分娩, 管理台账)
insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, dwid, gldwid, gldwmc, gwjdrq, gwjdys, gwjdysid, gwjdyy, gwjdyyid, gwjdyz, yzdw, gwjb, topcolor,
    glyd, gwqz, gwja, gwzg, zt, last_modified) values
    ('yh01', 'gw02', 'yc02', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -60, getdate()), N'张医生', 'ry01', N'妇幼保健院', 'dw01', '15+3', N'周', N'传染性疾病', 'purple', null, 0, 0, 0, 0, getdate()),
    ('yh01', 'gw03', 'yc03', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -50, getdate()), N'张医生', 'ry01', N'妇幼保健院', 'dw01', '14+2', N'周', N'传染性疾病', 'purple', null, 0, 0, 0, 0, getdate()),
    ('yh01', 'gw04', 'yc04', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -40, getdate()), N'张医生', 'ry01', N'妇幼保健院', 'dw01', '12+4', N'周', N'传染性疾病', 'purple', null, 0, 0, 0, 0, getdate()),
    ('yh01', 'gw05', 'yc05', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -30, getdate()), N'张医生', 'ry01', N'妇幼保健院', 'dw01', '11+6', N'周', N'传染性疾病', 'purple', null, 0, 0, 0, 0, getdate()),
    ('yh01', 'gw06', 'yc06', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -20, getdate()), N'张医生', 'ry01', N'妇幼保健院', 'dw01', '11+1', N'周', N'高风险', 'red', null, 0, 0, 0, 0, getdate()),
    ('yh01', 'gw07', 'yc07', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -10, getdate()), N'张医生', 'ry01', N'妇幼保健院', 'dw01', '10+4', N'周', N'高风险', 'red', null, 0, 0, 0, 0, getdate()),
    ('yh01', 'gw08', 'yc08', 'dw01', 'dw01', N'妇幼保健院', dateadd(day, -150, getdate()), N'张医生', 'ry01', N'妇幼保健院', 'dw01', '20', N'周', N'较高风险', 'orange', null, 1, 0, 0, 0, getdate())
insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, ysid, gwys, gwlb, ysdm, pf, fxrq, fxyz, fxyz2, fxyzdw, fxsj, zdyyid, zdyymc, zdys, zdysid,
    gwzg, zg, zgsj, zgsm, qzyx, dwid, zt, last_modified) values
    ('yh01', 'ys0201', 'gw02', '704', N'艾滋病病毒感染', 'purple', N'传染性疾病', 5, dateadd(day, -60, getdate()), '15+3', 15, N'周', N'孕15+3周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 1, 'dw01', 0, getdate()),
    ('yh01', 'ys0202', 'gw02', '60301', N'乙型病毒性肝炎', 'orange', N'较高风险', 3, dateadd(day, -60, getdate()), '15+3', 15, N'周', N'孕15+3周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 0, 'dw01', 0, getdate()),
    ('yh01', 'ys0203', 'gw02', '6030101', N'乙肝表面抗原阳性', 'orange', N'较高风险', 3, dateadd(day, -60, getdate()), '15+3', 15, N'周', N'孕15+3周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 0, 'dw01', 0, getdate()),
    ('yh01', 'ys0301', 'gw03', '704', N'艾滋病病毒感染', 'purple', N'传染性疾病', 5, dateadd(day, -50, getdate()), '14+2', 14, N'周', N'孕14+2周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 1, 'dw01', 0, getdate()),
    ('yh01', 'ys0302', 'gw03', '60301', N'乙型病毒性肝炎', 'orange', N'较高风险', 3, dateadd(day, -50, getdate()), '14+2', 14, N'周', N'孕14+2周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 0, 'dw01', 0, getdate()),
    ('yh01', 'ys0303', 'gw03', '6030101', N'乙肝表面抗原阳性', 'orange', N'较高风险', 3, dateadd(day, -50, getdate()), '14+2', 14, N'周', N'孕14+2周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 0, 'dw01', 0, getdate()),
    ('yh01', 'ys0304', 'gw03', '201', N'妊娠期高血压', 'red', N'高风险', 5, dateadd(day, -50, getdate()), '14+2', 14, N'周', N'孕14+2周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'转归', 1, dateadd(day, -5, getdate()), N'血压恢复正常', 1, 'dw01', 0, getdate()),
    ('yh01', 'ys0401', 'gw04', '704', N'艾滋病病毒感染', 'purple', N'传染性疾病', 5, dateadd(day, -40, getdate()), '12+4', 12, N'周', N'孕12+4周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 1, 'dw01', 0, getdate()),
    ('yh01', 'ys0402', 'gw04', '201', N'妊娠期高血压', 'red', N'高风险', 5, dateadd(day, -40, getdate()), '12+4', 12, N'周', N'孕12+4周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 1, 'dw01', 0, getdate()),
    ('yh01', 'ys0501', 'gw05', '701', N'梅毒', 'purple', N'传染性疾病', 5, dateadd(day, -30, getdate()), '11+6', 11, N'周', N'孕11+6周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 1, 'dw01', 0, getdate()),
    ('yh01', 'ys0601', 'gw06', '201', N'妊娠期高血压', 'red', N'高风险', 5, dateadd(day, -20, getdate()), '11+1', 11, N'周', N'孕11+1周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 1, 'dw01', 0, getdate()),
    ('yh01', 'ys0701', 'gw07', '201', N'妊娠期高血压', 'red', N'高风险', 5, dateadd(day, -10, getdate()), '10+4', 10, N'周', N'孕10+4周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 1, 'dw01', 0, getdate()),
    ('yh01', 'ys0801', 'gw08', '60301', N'乙型病毒性肝炎', 'orange', N'较高风险', 3, dateadd(day, -150, getdate()), '20', 20, N'周', N'孕20周', 'dw01', N'妇幼保健院', N'张医生', 'ry01', N'存在', 0, null, null, 1, 'dw01', 0, getdate())
-- 刘芳的一次随访(附两张图片)与照片; 孙丽发往 dw02 的转诊
insert into sj_ycf_gwycf_sfb (yhid, sjid, gwycfid, sfrq, yz, sffs, zs, sfsm, sfyy, sfyyid, sfys, sfysid, yyrq, dwid, zt, last_modified) values
    ('yh01', 'sf0201', 'gw02', dateadd(day, -10, getdate()), '22+4', N'门诊', N'无不适', N'抗病毒治疗中, 按期复查', N'妇幼保健院', 'dw01', N'张医生', 'ry01', dateadd(day, 4, getdate()), 'dw01', 0, getdate())
insert into sj_photo_img (yhid, sjid, img, tjbmc, tjid) values
    ('yh01', 'ph01', 'http://127.0.0.1/Photo/SFDJ/sf0201_1.jpg', 'sj_ycf_gwycf_sfb', 'sf0201'),
    ('yh01', 'ph02', 'http://127.0.0.1/Photo/SFDJ/sf0201_2.jpg', 'sj_ycf_gwycf_sfb', 'sf0201'),
    ('yh01', 'ph03', 'http://127.0.0.1/Photo/GRXX/gr02.jpg', 'sj_fybj_grxx', 'gr02')
insert into sj_ycf_gwycf_gwzz (yhid, sjid, gwycfid, ycfid, zcrq, zctbrq, zcdwid, zcdwmc, zcksid, zcksmc, zcysid, zcys, zcys_lxdh, zrdwid, zrdwmc,
    kszz, gwys, zzyy, jz, zz, zzsuc, dwid, zt, last_modified) values
    ('yh01', 'zz0701', 'gw07', 'yc07', dateadd(day, -2, getdate()), dateadd(day, -2, getdate()), 'dw01', N'妇幼保健院', 'ks01', N'产科', 'ry01', N'张医生', '13700000001',
     'dw02', N'青秀区妇幼保健院', 0, N'妊娠期高血压', N'血压控制不佳', 0, 0, 0, 'dw01', 0, getdate())
-- 何娟: 入院、分娩、新生儿、产后42天访视
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, ryrq, fmrq, zt) values ('yh01', 'ck08', 'yc08', 'gr08', 'dw01', dateadd(day, -11, getdate()), dateadd(day, -10, getdate()), 0)
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, fmsj, fmfs, fmyz, ts, jsyy, jsys, dwid, zt) values ('yh01', 'ck08', 'gr08', dateadd(day, -10, getdate()), N'顺产', '40+1', 1, N'妇幼保健院', N'张医生', 'dw01', 0)
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, cssj, tz, sc, csjj, zt) values ('yh01', 'et08', 'ck08', N'何娟之女', N'女', dateadd(day, -10, getdate()), 3200, 50, N'活产', 0)
insert into sj_ycf_chfs_cffs (yhid, fsid, ycfid, ckid, grid, sfrq, sffs, jkqk, bqzd, fsyy, fsyyid, fsys, fsysid, ch42, dwid, zt) values
    ('yh01', 'cf08', 'yc08', 'ck08', 'gr08', dateadd(day, -1, getdate()), N'复诊', N'恢复良好', N'产后访视正常', N'妇幼保健院', 'dw01', N'张医生', 'ry01', 1, 'dw01', 0)
-- 管理台账: 刘芳(gw02)尚无; tz07 孙丽(终止), tz08 何娟(结案, 县级由 dw01 确认), tz06 郑雪(督导, 乡级确认人王医生), tz05 吴静(县级未确认, 转入), tz04 周婷(转出), tz03 黄敏(dw02 申请转入)
insert into sj_ycf_gwycf_gltz (yhid, tzid, gwycfid, ycfid, tjbb, sfdj, gl_shi, gl_shi_qr, gl_xian, gl_xian_qr, gl_xian_qr_dwid, gl_xian_qr_qrr, gl_xian_qr_qrrid, gl_xian_qr_sj,
    gl_xiang, gl_xiang_qr, gl_xiang_qr_dwid, gl_xiang_qr_qrr, gl_xiang_qr_qrrid, gl_cun, gl_cun_qr, gl_zz, dwid, zt, last_modified) values
    ('yh01', 'tz07', 'gw07', 'yc07', 1, 1, 0, 0, 1, 0, null, null, null, null, 1, 0, null, null, null, 1, 0, 0, 'dw01', 0, getdate()),
    ('yh01', 'tz08', 'gw08', 'yc08', 1, 1, 0, 0, 1, 1, 'dw01', N'张医生', 'ry01', getdate(), 1, 0, null, null, null, 1, 0, 0, 'dw01', 0, getdate()),
    ('yh01', 'tz06', 'gw06', 'yc06', 1, 1, 0, 0, 1, 0, null, null, null, null, 1, 1, 'dw02', N'王医生', 'ry03', 1, 0, 0, 'dw01', 0, getdate()),
    ('yh01', 'tz05', 'gw05', 'yc05', 1, 1, 0, 0, 1, 0, null, null, null, null, 1, 0, null, null, null, 1, 0, 0, 'dw01', 0, getdate()),
    ('yh01', 'tz04', 'gw04', 'yc04', 1, 1, 0, 0, 1, 1, 'dw02', N'王医生', 'ry03', getdate(), 1, 0, null, null, null, 1, 0, 0, 'dw01', 0, getdate()),
    ('yh01', 'tz03', 'gw03', 'yc03', 1, 1, 0, 0, 1, 0, null, null, null, null, 1, 0, null, null, null, 1, 0, 0, 'dw01', 0, getdate())
-- 台账转档申请: zd01 dw02 申请转入 tz03(待 dw01 受理), zd02 dw01 发出、已被受理未查阅
insert into sj_ycf_gwycf_gltz_zd (yhid, sjid, tzid, gwycfid, ycfid, sqlx, sq_fc_dwid, sq_fc_dwmc, sq_fc_rq, sq_fc_ys, sq_fc_ysid, sq_fc_yy, sq_js, sq_js_dwid, sq_js_dwmc,
    sq_js_rq, sq_js_ys, sq_js_sm, yd, dwid, zt, last_modified) values
    ('yh01', 'zd01', 'tz03', 'gw03', 'yc03', 'sqzr', 'dw02', N'青秀区妇幼保健院', getdate(), N'王医生', 'ry03', N'孕妇现住辖区', 0, 'dw01', N'妇幼保健院', null, null, null, 0, 'dw02', 0, getdate()),
    ('yh01', 'zd02', 'tz03', 'gw03', 'yc03', 'sqzc', 'dw01', N'妇幼保健院', dateadd(day, -3, getdate()), N'张医生', 'ry01', N'转回辖区管理', 1, 'dw02', N'青秀区妇幼保健院', dateadd(day, -2, getdate()), N'王医生', N'申请受理', 0, 'dw01', 0, getdate())
-- 督导: dd01 张医生发出、王医生已反馈; dd02 赵主任发给张医生、未反馈
insert into sj_fybj_ddjl (yhid, ddid, ywlx, dyb, dybid, dd_dwid, dd_dwmc, dd_ryid, dd_xm, dd_rq, dd_title, dd_sm, dd_fs, js_ryid, js_xm, js_dwid, js_dwmc,
    fk, fk_rq, fk_sm, fk_qr, dwid, zt, last_modified) values
    ('yh01', 'dd01', 'gwtz', 'sj_ycf_gwycf_gltz', 'tz06', 'dw01', N'妇幼保健院', 'ry01', N'张医生', dateadd(day, -5, getdate()), N'高危管理工作督导提醒', N'请按期随访', N'主动督导',
     'ry03', N'王医生', 'dw02', N'青秀区妇幼保健院', 1, dateadd(day, -4, getdate()), N'已电话随访', 0, 'dw01', 0, getdate()),
    ('yh01', 'dd02', 'gwtz', 'sj_ycf_gwycf_gltz', 'tz06', 'dw03', N'南宁市妇幼保健院', 'ry04', N'赵主任', dateadd(day, -3, getdate()), N'高危管理工作督导提醒', N'请上报管理情况', N'主动督导',
     'ry01', N'张医生', 'dw01', N'妇幼保健院', 0, null, null, 0, 'dw03', 0, getdate())
GO
