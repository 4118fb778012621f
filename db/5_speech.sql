-- 语音助手: 统计汇报 proc_speech_fn_total, 及一条今天的产前检查就诊记录
-- @ksid 科室类型代码, @kslx 统计范围: ckmz 产科门诊(就诊按 jzyyid/jzrq, 建档按 jdyyid/jdrq, 高危建档按 gwjdyyid/gwjdrq),
-- ckzy 产科住院(入院按 dwid/ryrq: 门诊、急诊来源, 自理能力依赖、跌倒与压疮高风险, 已分娩及其新生儿; 出院按 cy_rq),
-- ckcf 产科分娩(本单位接生的分娩按 fmsj: 分娩方式, 产后出血, 危急情况, 产妇死亡; 其新生儿: 早产(不足37周)、足月(37至41周)、
-- 缺陷、死胎死产、死亡), 日期在 [@rq1, @rq2) 内; 其他范围没有行
create procedure proc_speech_fn_total @yhid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @ksid varchar(20), @kslx varchar(20)
as
if @kslx = 'ckzy'
begin
    select count(*) as ry_zs, sum(case when brly = N'门诊' then 1 else 0 end) as ry_mz_zs, sum(case when brly = N'急诊' then 1 else 0 end) as ry_jz_zs,
        sum(case when zl_fxpg_dj like N'%依赖%' and zl_fxpg_dj <> N'无需依赖' then 1 else 0 end) as ry_zl_zs,
        sum(case when dd_fxpg_dj like N'%高%' then 1 else 0 end) as ry_dd_zs, sum(case when yc_fxpg_dj like N'%高%' then 1 else 0 end) as ry_yc_zs,
        sum(case when fmdj = 1 then 1 else 0 end) as ry_fm_zs,
        isnull(sum((select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = rydj.ckid and xsedj.yhid = rydj.yhid and xsedj.zt = 0)), 0) as ry_xse_zs,
        (select count(*) from sj_ycf_ck_rydj where yhid = @yhid and dwid = @dwid and zt = 0 and cy = 1 and cy_rq >= @rq1 and cy_rq < @rq2) as ry_cy_zs
    from sj_ycf_ck_rydj rydj where yhid = @yhid and dwid = @dwid and zt = 0 and ryrq >= @rq1 and ryrq < @rq2
end
else if @kslx = 'ckcf'
begin
    select count(*) as fm_cf_zs,
        isnull(sum((select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0)), 0) as fm_xse_zs,
        sum(case when fmfs like N'%剖宫产%' then 1 else 0 end) as fm_pgc_zs,
        sum(case when fmfs like N'%剖宫产%' then 0 when fmfs like N'%自然%' or fmfs = N'顺产' then 1 else 0 end) as fm_zrfm_zs,
        sum(case when fmfs like N'%剖宫产%' or fmfs like N'%自然%' or fmfs = N'顺产' then 0 else 1 end) as fm_qt_zs,
        sum(case when wjqk like N'%产后出血%' then 1 else 0 end) as fm_chcx_zs, sum(case when isnull(wjqk, '') <> '' then 1 else 0 end) as fm_wjqj_zs,
        sum(case when zg like N'%死亡%' then 1 else 0 end) as fm_zgsw_zs,
        isnull(sum(case when fmyz2 < 37 then (select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0) else 0 end), 0) as fm_zce_zs,
        isnull(sum(case when fmyz2 >= 37 and fmyz2 < 42 then (select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0) else 0 end), 0) as fm_zyc_zs,
        isnull(sum((select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0 and xsedj.csqx = 1)), 0) as fm_qxe_zs,
        isnull(sum((select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0 and xsedj.csjj in (N'死胎', N'死产'))), 0) as fm_stsc_zs,
        isnull(sum((select count(*) from sj_ycf_ck_xsedj xsedj where xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid and xsedj.zt = 0 and xsedj.xsesw = 1)), 0) as fm_xsesw_zs
    from sj_ycf_ck_fmdj fmdj where yhid = @yhid and jsyyid = @dwid and zt = 0 and fmsj >= @rq1 and fmsj < @rq2
end
else
begin
select
    (select count(*) from sj_fybj_jzjl where yhid=@yhid and jzyyid=@dwid and zt=0 and jzrq>=@rq1 and jzrq<@rq2) as jz_zs,
    (select count(*) from sj_fybj_jzjl where yhid=@yhid and jzyyid=@dwid and zt=0 and jzrq>=@rq1 and jzrq<@rq2 and jzlb=N'普通就诊') as jz_fk_zs,
    (select count(*) from sj_fybj_jzjl where yhid=@yhid and jzyyid=@dwid and zt=0 and jzrq>=@rq1 and jzrq<@rq2 and jzlb in (N'首次产检',N'产前复检')) as jz_yf_zs,
    (select count(*) from sj_fybj_jzjl where yhid=@yhid and jzyyid=@dwid and zt=0 and jzrq>=@rq1 and jzrq<@rq2 and jzlb=N'妊娠确诊') as jz_rsqz_zs,
    (select count(*) from sj_fybj_jzjl where yhid=@yhid and jzyyid=@dwid and zt=0 and jzrq>=@rq1 and jzrq<@rq2 and jzlb=N'首次产检') as jz_sz_zs,
    (select count(*) from sj_fybj_jzjl where yhid=@yhid and jzyyid=@dwid and zt=0 and jzrq>=@rq1 and jzrq<@rq2 and jzlb=N'产前复检') as jz_fz_zs,
    (select count(*) from sj_fybj_jzjl where yhid=@yhid and jzyyid=@dwid and zt=0 and jzrq>=@rq1 and jzrq<@rq2 and jzlb=N'产后复诊') as jz_ch_zs,
    (select count(*) from sj_ycf_jbzl where yhid=@yhid and jdyyid=@dwid and zt=0 and jdrq>=@rq1 and jdrq<@rq2) as jd_zs,
    (select count(*) from sj_ycf_gwycf where yhid=@yhid and gwjdyyid=@dwid and zt=0 and gwjdrq>=@rq1 and gwjdrq<@rq2) as gw_zs,
    (select count(*) from sj_ycf_gwycf where yhid=@yhid and gwjdyyid=@dwid and zt=0 and gwjdrq>=@rq1 and gwjdrq<@rq2 and topcolor='yellow') as gw_y_zs,
    (select count(*) from sj_ycf_gwycf where yhid=@yhid and gwjdyyid=@dwid and zt=0 and gwjdrq>=@rq1 and gwjdrq<@rq2 and topcolor='orange') as gw_o_zs,
    (select count(*) from sj_ycf_gwycf where yhid=@yhid and gwjdyyid=@dwid and zt=0 and gwjdrq>=@rq1 and gwjdrq<@rq2 and topcolor='red') as gw_r_zs,
    (select count(*) from sj_ycf_gwycf where yhid=@yhid and gwjdyyid=@dwid and zt=0 and gwjdrq>=@rq1 and gwjdrq<@rq2 and topcolor='purple') as gw_p_zs
where @kslx='ckmz'
end
GO
insert into sj_fybj_jzjl (yhid, jzid, dwid, jzyyid, jzyy, jzksid, jzksmc, jzys, jzysid, jzlb, jzrq, zt, last_modified)
values ('yh01', 'jz_sp01', 'dw01', 'dw01', N'妇幼保健院', 'ks01', N'产科', N'张医生', 'ry01', N'首次产检', getdate(), 0, getdate())
GO
