-- 日志表 rz_<表>: 表的列, 加操作员、操作方式、说明和时间
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_rydj from sj_ycf_ck_rydj
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yytz from sj_fybj_yytz
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yysw_wcbj from sj_fybj_yysw_wcbj
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_jbqk from sj_ycf_jbqk
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_stqk from sj_ycf_stqk
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hljl_dg from sj_ycf_ck_hljl_dg
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_myzd_jbzl from sj_myzd_jbzl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_fmdj from sj_ycf_ck_fmdj
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_yszd from sj_ycf_ck_yszd
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yzjl_yxjc from sj_fybj_yzjl_yxjc
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_cqjc_teqk from sj_ycf_cqjc_teqk
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_jzjl_wybg from sj_fybj_jzjl_wybg
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_et_xse_chfs from sj_et_xse_chfs
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_gmsfw from sj_fybj_gmsfw
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_ccjl_jjjl from sj_ycf_ck_ccjl_jjjl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_gwycf from sj_ycf_gwycf
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yzjl_yxjc_yx from sj_fybj_yzjl_yxjc_yx
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hlpg_chpg from sj_ycf_ck_hlpg_chpg
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hljl_crl from sj_ycf_ck_hljl_crl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yzjl_hyjc_mx from sj_fybj_yzjl_hyjc_mx
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yzjl_hyjc from sj_fybj_yzjl_hyjc
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_ccjl from sj_ycf_ck_ccjl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_kxx from sj_fybj_kxx
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_jbzl from sj_ycf_jbzl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_bsjl from sj_fybj_bsjl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_xsedj_aspf from sj_ycf_ck_xsedj_aspf
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hljl_xsehl from sj_ycf_ck_hljl_xsehl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_xsedj from sj_ycf_ck_xsedj
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hljh from sj_ycf_ck_hljh
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hljl from sj_ycf_ck_hljl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hlcf from sj_ycf_ck_hlcf
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yzjl from sj_fybj_yzjl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_grxx_ar from sj_fybj_grxx_ar
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_grxx from sj_fybj_grxx
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_pgb_bi from sj_ycf_ck_pgb_bi
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_pgb_dd from sj_ycf_ck_pgb_dd
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_tgcl from sj_ycf_tgcl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_cqjc from sj_ycf_cqjc
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_chkfzl from sj_ycf_chkfzl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_cscz from sj_ycf_cscz
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_chfs_cffs from sj_ycf_chfs_cffs
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_sfb from sj_ycf_sfb
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_zzjl from sj_fybj_zzjl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_gwycf_gwzz from sj_ycf_gwycf_gwzz
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_gwycf_gwys from sj_ycf_gwycf_gwys
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_myddc from sj_fybj_myddc
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_jzjl from sj_fybj_jzjl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hlpg_xsepg from sj_ycf_ck_hlpg_xsepg
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hlpg_zkpg from sj_ycf_ck_hlpg_zkpg
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_dm_xtgl_dw_bcxx from dm_xtgl_dw_bcxx
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_tsqkdj from sj_fybj_tsqkdj
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yysw_cszm from sj_fybj_yysw_cszm
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yysw_yqdj from sj_fybj_yysw_yqdj
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_yytz_yyqd from sj_fybj_yytz_yyqd
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_fybj_zdjl from sj_fybj_zdjl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_photo_yzjl from sj_photo_yzjl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_chkfzl_zljh from sj_ycf_chkfzl_zljh
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_chkfzl_zljl from sj_ycf_chkfzl_zljl
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hlpg from sj_ycf_ck_hlpg
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_hlpg_nmyc from sj_ycf_ck_hlpg_nmyc
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_pgb_dg from sj_ycf_ck_pgb_dg
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_pgb_tt from sj_ycf_ck_pgb_tt
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_pgb_vte from sj_ycf_ck_pgb_vte
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_pgb_yc from sj_ycf_ck_pgb_yc
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_ssfxpgb from sj_ycf_ck_ssfxpgb
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_sshcd from sj_ycf_ck_sshcd
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_sshcd_mz from sj_ycf_ck_sshcd_mz
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_sshcd_sh from sj_ycf_ck_sshcd_sh
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_sshcd_sq from sj_ycf_ck_sshcd_sq
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_ck_xsedj_jbqk from sj_ycf_ck_xsedj_jbqk
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_gwycf_gltz from sj_ycf_gwycf_gltz
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_gwycf_gltz_zd from sj_ycf_gwycf_gltz_zd
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_jbqk_extend from sj_ycf_jbqk_extend
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_swbgk from sj_ycf_swbgk
GO
select top 0 *, cast(null as varchar(50)) as rz_czyid, cast(null as nvarchar(50)) as rz_czyxm, cast(null as varchar(20)) as rz_czfs,
    cast(null as nvarchar(200)) as rz_czsm, cast(null as datetime) as rz_czsj into rz_sj_ycf_gwycf_sfb from sj_ycf_gwycf_sfb
GO
