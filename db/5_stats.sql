-- 统计分析(MaternalStatsReport): 视图、函数、过程. 各视图的日期 rq、单位 dwid(提供该项服务的单位)、地区 dqid(该单位的地区)
-- 供报表按日期、地区编码前缀或单位筛选, 按地区编码前几位(tjlx 2省 3市 4县 5乡 6村)或单位(99)分组
-- 地区名称、单位名称
create function dbo.fun_pub_getdqmc(@dqid varchar(50)) returns nvarchar(200) as
begin return (select top 1 dqmc from dm_xtgl_xzdq where dqid = @dqid) end
GO
create function dbo.fun_pub_getdwmc(@dwid varchar(50)) returns nvarchar(200) as
begin return (select top 1 mc from dm_xtgl_dwdm where dwid = @dwid) end
GO
-- 过程的分组: 按 tjlx 取地区编码的前几位或单位, 及其名称(地区编码补足6位)
create function dbo.fun_ycf_tjfx_fz(@tjlx varchar(10), @dqid varchar(50), @dwid varchar(50)) returns varchar(50) as
begin return (select case @tjlx when '2' then left(@dqid, 2) when '3' then left(@dqid, 4) when '4' then left(@dqid, 6)
    when '5' then left(@dqid, 9) when '6' then left(@dqid, 12) when '99' then @dwid else '' end) end
GO
create function dbo.fun_ycf_tjfx_fzmc(@tjlx varchar(10), @fz varchar(50)) returns nvarchar(200) as
begin return (select case @tjlx when '99' then dbo.fun_pub_getdwmc(@fz) when '2' then dbo.fun_pub_getdqmc(@fz + '0000')
    when '3' then dbo.fun_pub_getdqmc(@fz + '00') else dbo.fun_pub_getdqmc(@fz) end) end
GO
-- 早孕建档: 建档(建档医院, 建档日期, 建档孕周 yz, 是否正式建档 jd)
create view vw_ycf_tjfx_zyjd as
select jbzl.yhid, jbzl.ycfid, jbzl.jd, jbzl.jdyz2 as yz, jbzl.jdrq as rq, jbzl.jdyyid as dwid, dwdm.dqid
from sj_ycf_jbzl jbzl
left join dm_xtgl_dwdm dwdm on dwdm.dwid = jbzl.jdyyid and dwdm.yhid = jbzl.yhid
where jbzl.zt = 0
GO
-- 早孕分娩: 已分娩的建档(分娩日期), 建档孕周 yz 与产前检查次数 cjcs
create view vw_ycf_tjfx_zyfm as
select jbzl.yhid, jbzl.ycfid, jbzl.jd, jbzl.jdyz2 as yz, jbzl.ckdj_fmrq as rq, jbzl.jdyyid as dwid, dwdm.dqid,
    (select count(*) from sj_ycf_cqjc cqjc where cqjc.ycfid = jbzl.ycfid and cqjc.yhid = jbzl.yhid and cqjc.zt = 0) as cjcs
from sj_ycf_jbzl jbzl
left join dm_xtgl_dwdm dwdm on dwdm.dwid = jbzl.jdyyid and dwdm.yhid = jbzl.yhid
where jbzl.zt = 0 and jbzl.ckdj = 1
GO
-- 三病筛查: 筛查过的档案(筛查单位、日期、孕周 yz)及其结果
create view vw_ycf_tjfx_sbsc as
select jbzl.yhid, jbzl.ycfid, jbzl.jd, jbzl.sbsc_yz2 as yz, jbzl.sbsc_scrq as rq, jbzl.sbsc_scdwid as dwid, dwdm.dqid,
    jbzl.sbsc_hiv_jg, jbzl.sbsc_hiv_yxqz, jbzl.sbsc_tp_jg, jbzl.sbsc_tp_yxqz, jbzl.sbsc_hbsab, jbzl.sbsc_hbeab, jbzl.sbsc_yg_yxqz
from sj_ycf_jbzl jbzl
left join dm_xtgl_dwdm dwdm on dwdm.dwid = jbzl.sbsc_scdwid and dwdm.yhid = jbzl.yhid
where jbzl.zt = 0 and jbzl.sbsc = 1
GO
-- 产科情况: 每次分娩(接生医院 jsyyid, 分娩时间)的每名新生儿一行(未登记新生儿的分娩一行, etid 为空),
-- 连同母亲的档案(建档医院 jdyyid, 地区分类 dqfl, 产次 cc, 户口地, 建档孕周 jdyz2, 产检次数 cjcs);
-- 产后出血 chcx: 产程记录的出血量合计达500ml; 出生孕周 csyz2 即分娩孕周; 新生儿转诊原因 zz_yy; 新生儿筛查取其登记信息
create view vw_ycf_tjfx_ckqk as
select fmdj.yhid, fmdj.ckid, xsedj.etid, jbzl.ycfid, jbzl.jdyyid, fmdj.jsyyid, fmdj.jsyyid as dwid, dwdm.dqid, fmdj.fmsj as rq, fmdj.fmsj,
    jbzl.jd, jbzl.jdyz2, jbzl.dqfl, jbzl.cc, jbzl.hkdz_dqid,
    (select count(*) from sj_ycf_cqjc cqjc where cqjc.ycfid = jbzl.ycfid and cqjc.yhid = jbzl.yhid and cqjc.zt = 0) as cjcs,
    fmdj.fmfs, fmdj.sszz, fmdj.ts, fmdj.csddfl, fmdj.wjqk_qj,
    case when (select sum(ccjl.cxl) from sj_ycf_ck_ccjl ccjl where ccjl.ckid = fmdj.ckid and ccjl.yhid = fmdj.yhid and ccjl.zt = 0) >= 500 then 1 else 0 end as chcx,
    xsedj.xb, xsedj.csjj, xsedj.tz, xsedj.xsesw, xsedj.csqx, xsedj.xsezx, fmdj.fmyz2 as csyz2, xsedj.zz as zz_yy,
    xsejb.pku, xsejb.ch, xsejb.g6pd, xsejb.tlsc
from sj_ycf_ck_fmdj fmdj
left join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
left join sj_ycf_jbzl jbzl on jbzl.ycfid = rydj.daid and jbzl.yhid = rydj.yhid
left join sj_ycf_ck_xsedj xsedj on xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0
left join sj_ycf_ck_xsedj_jbqk xsejb on xsejb.etid = xsedj.etid and xsejb.yhid = xsedj.yhid
left join dm_xtgl_dwdm dwdm on dwdm.dwid = fmdj.jsyyid and dwdm.yhid = fmdj.yhid
where fmdj.zt = 0
GO
-- 剖宫产(手术指征 sszz)统计、住院分娩量: 同产科情况
create view vw_ycf_tjfx_ckpgc as
select * from vw_ycf_tjfx_ckqk
GO
create view vw_ycf_zyfml as
select * from vw_ycf_tjfx_ckqk
GO
-- 产儿情况: 登记了的新生儿
create view vw_ycf_tjfx_csqk as
select * from vw_ycf_tjfx_ckqk where etid is not null
GO
-- 高危管理台账: 专案(管理单位 dwid, 高危建档日期 rq)连同孕产妇, 其高危因素, 产检次数 cjcs(13周前 cjcs_13), 产后访视次数 fscs, 最近的住院 ckid
create view vw_ycf_gwycf_gab as
select gwycf.yhid, gwycf.gwycfid, gwycf.ycfid, jbzl.xm, jbzl.sfz_hm, jbzl.lxdh, jbzl.mcyj, jbzl.ycq, jbzl.ckdj, jbzl.ckdj_fmrq,
    jbzl.hkdz_dqid, jbzl.jtzz_dqid, gwycf.gwjdrq as rq, gwycf.gwjb, gwycf.topcolor as gwtopcolor, gwycf.gldwid as dwid, gwycf.gldwmc, dwdm.dqid,
    (select string_agg(gwys, ';') from sj_ycf_gwycf_gwys where gwycfid = gwycf.gwycfid and yhid = gwycf.yhid and zt = 0) as gwys,
    (select count(*) from sj_ycf_cqjc cqjc where cqjc.ycfid = gwycf.ycfid and cqjc.yhid = gwycf.yhid and cqjc.zt = 0) as cjcs,
    (select count(*) from sj_ycf_cqjc cqjc where cqjc.ycfid = gwycf.ycfid and cqjc.yhid = gwycf.yhid and cqjc.zt = 0 and cqjc.yz2 < 13) as cjcs_13,
    (select count(*) from sj_ycf_chfs_cffs cffs where cffs.ycfid = gwycf.ycfid and cffs.yhid = gwycf.yhid and cffs.zt = 0) as fscs,
    (select top 1 rydj.ckid from sj_ycf_ck_rydj rydj where rydj.daid = gwycf.ycfid and rydj.yhid = gwycf.yhid and rydj.zt = 0 order by rydj.ryrq desc) as ckid
from sj_ycf_gwycf gwycf
inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
left join dm_xtgl_dwdm dwdm on dwdm.dwid = gwycf.gldwid and dwdm.yhid = gwycf.yhid
where gwycf.zt = 0 and jbzl.zt = 0
GO
-- 高危管理统计: 专案的每个高危因素(转归 zg、zgsj、zgsm)与分娩的每名新生儿一行; 结案 ja 即专案结案;
-- 孕产妇转归 fmzg 取分娩登记; 转诊死亡 zz_sw: 有转诊而转归为死亡
create view vw_gwycf_tjfx_gltj_1 as
select gwycf.yhid, gwycf.gwycfid, gwycf.ycfid, xsedj.etid, gwycf.gwja as ja, jbzl.hkdz_dqid, jbzl.jtzz_dqid, gwycf.topcolor as gwtopcolor,
    gwys.gwys, gwys.zg, gwys.zgsj, gwys.zgsm, gwycf.gwjdrq, fmdj.fmsj, fmdj.csddfl, fmdj.fmfs, fmdj.zg as fmzg, fmdj.wjqk_qj, fmdj.zz,
    case when fmdj.zz = N'有' and fmdj.zg = N'死亡' then N'是' else N'否' end as zz_sw,
    xsedj.csjj, xsedj.xsesw, xsedj.csqx, gwycf.gldwid as dwid, dwdm.dqid
from sj_ycf_gwycf gwycf
inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
left join sj_ycf_gwycf_gwys gwys on gwys.gwycfid = gwycf.gwycfid and gwys.yhid = gwycf.yhid and gwys.zt = 0
left join sj_ycf_ck_rydj rydj on rydj.daid = gwycf.ycfid and rydj.yhid = gwycf.yhid and rydj.zt = 0
left join sj_ycf_ck_fmdj fmdj on fmdj.ckid = rydj.ckid and fmdj.yhid = rydj.yhid and fmdj.zt = 0
left join sj_ycf_ck_xsedj xsedj on xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0
left join dm_xtgl_dwdm dwdm on dwdm.dwid = gwycf.gldwid and dwdm.yhid = gwycf.yhid
where gwycf.zt = 0 and jbzl.zt = 0
GO
-- 高危因素统计: 专案的每个高危因素(代码 dm, 上级代码 dm_f, 固定因素 gd)一行, 连同档案;
-- gdys: 专案的因素都是固定因素
create view vw_gwycf_tjfx_gwys as
select gwycf.yhid, gwycf.gwycfid, gwycf.ycfid, jbzl.ckdj, jbzl.ja, jbzl.jdrq, jbzl.ycq, gwycf.gwja, gwycf.topcolor as gwtopcolor,
    case when exists (select 1 from sj_ycf_gwycf_gwys g2 inner join dm_xtgl_ycf_gwys d2 on d2.dm = g2.ysdm and d2.yhid = g2.yhid
        where g2.gwycfid = gwycf.gwycfid and g2.yhid = gwycf.yhid and g2.zt = 0 and isnull(d2.gd, 0) = 0) then 0 else 1 end as gdys,
    dict.gd, gwys.ysdm as dm, dict.dm_f, gwys.zgsm, gwys.fxyz2, gwys.gwys, jbzl.hkdz_dqid, jbzl.jtzz_dqid, gwycf.gldwid as dwid, dwdm.dqid
from sj_ycf_gwycf gwycf
inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
left join sj_ycf_gwycf_gwys gwys on gwys.gwycfid = gwycf.gwycfid and gwys.yhid = gwycf.yhid and gwys.zt = 0
left join dm_xtgl_ycf_gwys dict on dict.dm = gwys.ysdm and dict.yhid = gwys.yhid
left join dm_xtgl_dwdm dwdm on dwdm.dwid = gwycf.gldwid and dwdm.yhid = gwycf.yhid
where gwycf.zt = 0 and jbzl.zt = 0
GO
-- 健康服务: 产前检查(孕周 yz2, 免费 free)、医嘱(名称 yzmc, 开立时的孕周)、产后访视(产后42天 jc42)各一行(服务单位 dwid, 日期 rq),
-- 连同档案的分娩登记 ckdj、分娩日期、高危 gwycf
create view vw_ycf_tjfx_jkfw as
select t.*, jbzl.ckdj, jbzl.ckdj_fmrq, jbzl.gwycf, dwdm.dqid
from (
    select cqjc.yhid, cqjc.sjid, cqjc.ycfid, N'产前检查' as datatype, cqjc.yz2, cqjc.free, cast(null as nvarchar(200)) as yzmc, cqjc.jcrq as rq, cqjc.zdyyid as dwid, 0 as jc42
    from sj_ycf_cqjc cqjc where cqjc.zt = 0
    union all
    select yzjl.yhid, yzjl.sjid, jzjl.daid, N'医嘱信息', datediff(day, yj.mcyj, yzjl.lrsj) / 7, yzjl.free, yzjl.yzmc, yzjl.lrsj, yzjl.dwid, 0
    from sj_fybj_yzjl yzjl
    inner join sj_fybj_jzjl jzjl on jzjl.jzid = yzjl.jzid and jzjl.yhid = yzjl.yhid
    inner join sj_ycf_jbzl yj on yj.ycfid = jzjl.daid and yj.yhid = jzjl.yhid
    where yzjl.zt = 0 and jzjl.zt = 0
    union all
    select cffs.yhid, cffs.fsid, cffs.ycfid, N'产后访视', null, null, null, cffs.sfrq, cffs.fsyyid, cffs.ch42
    from sj_ycf_chfs_cffs cffs where cffs.zt = 0
) t
left join sj_ycf_jbzl jbzl on jbzl.ycfid = t.ycfid and jbzl.yhid = t.yhid
left join dm_xtgl_dwdm dwdm on dwdm.dwid = t.dwid and dwdm.yhid = t.yhid
GO
-- 分娩登记DBF导出(N052): 每次分娩一行, 字段为 DBF 的列: 产妇姓名、身份证号、年龄、分娩日期、孕周、方式、胎数、
-- 高危 CF_GWYS(非高危为 '1', 高危为其专案颜色)
create view vw_ycf_fmdj_dbf as
select fmdj.yhid, fmdj.ckid, fmdj.jsyyid, fmdj.fmsj, grxx.xm as CF_XM, grxx.sfz_hm as CF_SFZH,
    dbo.fun_ycf_getsznl(grxx.csrq, fmdj.fmsj) as CF_NL, convert(varchar(10), fmdj.fmsj, 23) as CF_FMRQ, fmdj.fmyz as CF_FMYZ,
    fmdj.fmfs as CF_FMFS, fmdj.ts as CF_TS,
    case when isnull(jbzl.gwycf, 0) = 1 then isnull(dbo.fun_ycf_gettopcolor(jbzl.ycfid), '') else '1' end as CF_GWYS
from sj_ycf_ck_fmdj fmdj
left join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
left join sj_ycf_jbzl jbzl on jbzl.ycfid = rydj.daid and jbzl.yhid = rydj.yhid
left join sj_fybj_grxx grxx on grxx.grid = fmdj.grid and grxx.yhid = fmdj.yhid
where fmdj.zt = 0
GO
-- 重点专项: 叶酸服用(建档的档案其基本情况为服用, 按建档日期)与两癌筛查(按筛查日期)各一行
create view vw_ycf_tjfx_zdzx as
select jbzl.yhid, N'ysfy' as lx, jbzl.ycfid as id, jbzl.jdrq as rq, jbzl.jdyyid as dwid, dwdm.dqid
from sj_ycf_jbzl jbzl
inner join sj_ycf_jbqk jbqk on jbqk.ycfid = jbzl.ycfid and jbqk.yhid = jbzl.yhid
left join dm_xtgl_dwdm dwdm on dwdm.dwid = jbzl.jdyyid and dwdm.yhid = jbzl.yhid
where jbzl.zt = 0 and jbzl.jd = 1 and jbqk.ysfy_gl = N'是'
union all
select scdj.yhid, N'lasc', scdj.djid, scdj.lasc_rq, scdj.lasc_scdwid, dwdm.dqid
from sj_lasc_scdj scdj
left join dm_xtgl_dwdm dwdm on dwdm.dwid = scdj.lasc_scdwid and dwdm.yhid = scdj.yhid
GO
-- 围产保健工作情况: 期间[@rq1, @rq2)的建档人数(13周前)、产检人数与人次、分娩数、产后访视人数(42天检查), 按 tjlx 分组
create procedure proc_ycf_wcbjgzqk @yhid varchar(50), @dqid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @tjlx varchar(10) as
select dbo.fun_ycf_tjfx_fzmc(@tjlx, fz) as dqmc, fz as dqid,
    count(distinct case when lx = 'jd' then id end) as jdrs,
    count(distinct case when lx = 'jd' and yz < 13 then id end) as zyjdrs,
    count(distinct case when lx = 'cqjc' then ycfid end) as cqjcrs,
    count(distinct case when lx = 'cqjc' then id end) as cqjccs,
    count(distinct case when lx = 'fm' then id end) as fms,
    count(distinct case when lx = 'chfs' then ycfid end) as chfsrs,
    count(distinct case when lx = 'chfs' and jc42 = 1 then ycfid end) as jc42rs
from (
    select dbo.fun_ycf_tjfx_fz(@tjlx, dqid, dwid) as fz, * from (
        select 'jd' as lx, ycfid as id, ycfid, yz, 0 as jc42, rq, dwid, dqid, yhid from vw_ycf_tjfx_zyjd where jd = 1
        union all select 'cqjc', sjid, ycfid, yz2, 0, rq, dwid, dqid, yhid from vw_ycf_tjfx_jkfw where datatype = N'产前检查'
        union all select 'fm', ckid, ycfid, null, 0, rq, dwid, dqid, yhid from vw_ycf_tjfx_ckqk
        union all select 'chfs', sjid, ycfid, null, jc42, rq, dwid, dqid, yhid from vw_ycf_tjfx_jkfw where datatype = N'产后访视'
    ) s
    where yhid = @yhid and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @rq1 and rq < @rq2
) t
where fz is not null
group by fz
order by fz
GO
-- 健康服务(按单位): 期间的产前检查、医嘱、产后访视次数, 可限高危@gwycf、分娩登记@ckdj
create procedure proc_ycf_jkfwtj @yhid varchar(50), @dqid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @gwycf varchar(10), @ckdj varchar(10) as
select dbo.fun_pub_getdwmc(dwid) as dqmc, dwid,
    count(distinct case when datatype = N'产前检查' then sjid end) as cqjc_cs,
    count(distinct case when datatype = N'医嘱信息' then sjid end) as yzjl_cs,
    count(distinct case when datatype = N'产后访视' then sjid end) as chfs_cs
from vw_ycf_tjfx_jkfw
where yhid = @yhid and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @rq1 and rq < @rq2
    and (@gwycf = '' or gwycf = @gwycf) and (@ckdj = '' or ckdj = @ckdj)
group by dwid
order by dwid
GO
-- 住院分娩情况: 期间与本年(@year 年初至@rq2)的分娩数、住院分娩数(在医疗机构)、活产数、剖宫产数, 按 tjlx 分组
create procedure proc_ycf_tjfx_zyfmqk @yhid varchar(50), @dqid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @year varchar(10), @tjlx varchar(10) as
select dbo.fun_ycf_tjfx_fzmc(@tjlx, fz) as dqmc, fz as dqid,
    count(distinct case when rq >= @rq1 then ckid end) as cfs,
    count(distinct case when rq >= @rq1 and csddfl in (N'省(地、市)级医院', N'区县级医院', N'街道(乡镇)卫生院', N'村接生室') then ckid end) as zyfms,
    count(distinct case when rq >= @rq1 and csjj = N'存活' then etid end) as hcs,
    count(distinct case when rq >= @rq1 and fmfs like N'%剖宫产%' then ckid end) as pgcs,
    count(distinct ckid) as cfs_nc,
    count(distinct case when csddfl in (N'省(地、市)级医院', N'区县级医院', N'街道(乡镇)卫生院', N'村接生室') then ckid end) as zyfms_nc
from (select dbo.fun_ycf_tjfx_fz(@tjlx, dqid, dwid) as fz, * from vw_ycf_tjfx_ckqk
    where yhid = @yhid and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @year + '-01-01' and rq < @rq2) t
where fz is not null
group by fz
order by fz
GO
-- 重点专项月报: 本期(by, [@rq1, @rq2))与本年(nc, @year 年初至@rq2)的叶酸服用、两癌筛查数, 按 tjlx 分组(dqid 为分组的编码)
create procedure proc_ycf_tjfx_zdzxybb @yhid varchar(50), @dqid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @year varchar(10), @sheng varchar(10), @tjlx varchar(10) as
select dbo.fun_ycf_tjfx_fzmc(@tjlx, fz) as dqmc, fz as dqid,
    count(distinct case when lx = 'ysfy' and rq >= @rq1 then id end) as ysfy_by,
    count(distinct case when lx = 'ysfy' then id end) as ysfy_nc,
    count(distinct case when lx = 'lasc' and rq >= @rq1 then id end) as lasc_by,
    count(distinct case when lx = 'lasc' then id end) as lasc_nc
from (select dbo.fun_ycf_tjfx_fz(@tjlx, dqid, dwid) as fz, * from vw_ycf_tjfx_zdzx
    where yhid = @yhid and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @year + '-01-01' and rq < @rq2) t
where fz is not null
group by fz
order by fz
GO
-- 重点专项月报的一行(分组编码@dqid: 单位分组时为单位): 叶酸服用、两癌筛查的本期与本年数, 各一个结果集
create procedure proc_ycf_tjfx_zdzxybb_extend @yhid varchar(50), @dqid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @year varchar(10), @tjlx varchar(10) as
select count(distinct case when rq >= @rq1 then id end) as ysfy_by, count(distinct id) as ysfy_nc
from vw_ycf_tjfx_zdzx
where yhid = @yhid and lx = 'ysfy' and ((@tjlx = '99' and dwid = @dqid) or (@tjlx <> '99' and dqid like @dqid + '%')) and rq >= @year + '-01-01' and rq < @rq2;
select count(distinct case when rq >= @rq1 then id end) as lasc_by, count(distinct id) as lasc_nc
from vw_ycf_tjfx_zdzx
where yhid = @yhid and lx = 'lasc' and ((@tjlx = '99' and dwid = @dqid) or (@tjlx <> '99' and dqid like @dqid + '%')) and rq >= @year + '-01-01' and rq < @rq2
GO
-- 新生儿疾病与听力筛查: 期间出生的活产数及其苯丙酮尿症(pku)、甲低(ch)、G6PD、听力筛查数, 按 tjlx 分组
create procedure proc_ycf_tjfx_xsecsqk @yhid varchar(50), @dqid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @tjlx varchar(10) as
select dbo.fun_ycf_tjfx_fzmc(@tjlx, fz) as dqmc, fz as dqid,
    count(distinct case when csjj = N'存活' then etid end) as hcs,
    count(distinct case when csjj = N'存活' and pku = 1 then etid end) as pku_scs,
    count(distinct case when csjj = N'存活' and ch = 1 then etid end) as ch_scs,
    count(distinct case when csjj = N'存活' and g6pd = 1 then etid end) as g6pd_scs,
    count(distinct case when csjj = N'存活' and tlsc = 1 then etid end) as tlsc_scs
from (select dbo.fun_ycf_tjfx_fz(@tjlx, dqid, dwid) as fz, * from vw_ycf_tjfx_csqk
    where yhid = @yhid and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @rq1 and rq < @rq2) t
where fz is not null
group by fz
order by fz
GO
-- 助产机构住院分娩: 期间的分娩数、活产数、死胎死产数、剖宫产数、多胎分娩数、早产儿数(孕28-36周), 按 tjlx 分组
create procedure proc_ycf_tjfx_zcjgzyfmqk @yhid varchar(50), @dqid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @tjlx varchar(10) as
select dbo.fun_ycf_tjfx_fzmc(@tjlx, fz) as dqmc, fz as dqid,
    count(distinct ckid) as cfs,
    count(distinct case when csjj = N'存活' then etid end) as hcs,
    count(distinct case when csjj in (N'死胎', N'死产') then etid end) as stscs,
    count(distinct case when fmfs like N'%剖宫产%' then ckid end) as pgcs,
    count(distinct case when ts <> N'单胎' then ckid end) as dtfms,
    count(distinct case when csyz2 >= 28 and csyz2 < 37 then etid end) as zces
from (select dbo.fun_ycf_tjfx_fz(@tjlx, dqid, dwid) as fz, * from vw_ycf_tjfx_ckqk
    where yhid = @yhid and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @rq1 and rq < @rq2) t
where fz is not null
group by fz
order by fz
GO
-- 孕产妇管理上报指标: 地区@dqid(或单位@dwid)期间的建档数(13周前), 分娩数与活产数, 高危建档数与孕产妇死亡数, 各一个结果集
create procedure proc_ycf_tjfx_sbmycbgzb @yhid varchar(50), @dqid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @tjlx varchar(10) as
select count(distinct ycfid) as jdrs, count(distinct case when yz < 13 then ycfid end) as zyjdrs
from vw_ycf_tjfx_zyjd
where yhid = @yhid and jd = 1 and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @rq1 and rq < @rq2;
select count(distinct ckid) as cfs, count(distinct case when csjj = N'存活' then etid end) as hcs
from vw_ycf_tjfx_ckqk
where yhid = @yhid and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @rq1 and rq < @rq2;
select (select count(distinct gwycfid) from vw_ycf_gwycf_gab
        where yhid = @yhid and dqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and rq >= @rq1 and rq < @rq2) as gwrs,
    (select count(distinct ycfid) from sj_ycf_swbgk
        where yhid = @yhid and zt = 0 and sw_djdqid like @dqid + '%' and (@dwid = '' or dwid = @dwid) and sw_sj >= @rq1 and sw_sj < @rq2) as swrs
GO
