-- 语音助手: 统计汇报 proc_speech_fn_total, 及一条今天的产前检查就诊记录
-- @ksid 科室类型代码, @kslx 统计范围: ckmz 产科门诊(就诊按 jzyyid/jzrq, 建档按 jdyyid/jdrq, 高危建档按 gwjdyyid/gwjdrq,
-- 日期在 [@rq1, @rq2) 内); 其他范围没有行
create procedure proc_speech_fn_total @yhid varchar(50), @dwid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @ksid varchar(20), @kslx varchar(20)
as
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
GO
insert into sj_fybj_jzjl (yhid, jzid, dwid, jzyyid, jzyy, jzksid, jzksmc, jzys, jzysid, jzlb, jzrq, zt, last_modified)
values ('yh01', 'jz_sp01', 'dw01', 'dw01', N'妇幼保健院', 'ks01', N'产科', N'张医生', 'ry01', N'首次产检', getdate(), 0, getdate())
GO
