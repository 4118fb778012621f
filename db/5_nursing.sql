-- 产科护理: 病床医护人员表, 权限, 护士长, 及两名住院病人(键以 _hl 结尾)
-- 病床的医护人员: lb 医生/护士
create table dm_xtgl_dw_bcxx_yhry (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bcid varchar(50),
    ryid varchar(50),
    lb nvarchar(20),
    primary key (yhid, sjid)
)
GO
-- 权限: 张医生(czy01) 与 李护士(czy02)
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) select czyid, mkid, czfs from (
    select 'sj_ycf_ck_hljl' as mkid, 'add' as czfs union all select 'sj_ycf_ck_hljl', 'edit' union all select 'sj_ycf_ck_hljl', 'delete'
    union all select 'sj_ycf_ck_hljl_dg', 'delete' union all select 'sj_ycf_ck_hljl_crl', 'delete'
    union all select 'sj_ycf_ck_hljl_xsehl', 'add' union all select 'sj_ycf_ck_hljl_xsehl', 'delete'
    union all select 'sj_ycf_ck_hljh', 'add' union all select 'sj_ycf_ck_hljh', 'edit' union all select 'sj_ycf_ck_hljh', 'permit' union all select 'sj_ycf_ck_hljh', 'delete'
    union all select 'sj_ycf_ck_hlcf', 'add' union all select 'sj_ycf_ck_hlcf', 'edit' union all select 'sj_ycf_ck_hlcf', 'delete'
    union all select 'sj_ycf_ck_hlpg', 'add' union all select 'sj_ycf_ck_hlpg', 'edit' union all select 'sj_ycf_ck_hlpg', 'delete'
    union all select 'sj_ycf_ck_fxpg', 'permit' union all select 'sj_ycf_ck_fxpg', 'delete'
    union all select 'sj_ycf_ck_pgb_vte', 'delete' union all select 'sj_ycf_ck_pgb_yc', 'delete'
    union all select 'sj_ycf_ck_hlpg_nmyc', 'add' union all select 'sj_ycf_ck_hlpg_nmyc', 'edit' union all select 'sj_ycf_ck_hlpg_nmyc', 'audition'
    union all select 'sj_ycf_ck_hlpg_nmyc', 'permit' union all select 'sj_ycf_ck_hlpg_nmyc', 'delete'
    union all select 'sj_ycf_ck_sshcd', 'add' union all select 'sj_ycf_ck_sshcd', 'edit' union all select 'sj_ycf_ck_sshcd', 'delete'
    union all select 'sj_ycf_ck_ssfxpg', 'add' union all select 'sj_ycf_ck_ssfxpg', 'edit' union all select 'sj_ycf_ck_ssfxpg', 'delete') m
    cross join (select 'czy01' as czyid union all select 'czy02') c
GO
-- 产科护士长(收难免压疮申报的通知), 病床 21(蒙丽) 与 22(覃芳), 其床位医生张医生与责任护士李护士
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm, zw) values ('ry_hl1', 'yh01', 'dw01', 'ks01', N'赵护士长', N'护士长')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_hl1', 'bc_hl1', N'一病区', '21', N'已分配')
insert into dm_xtgl_dw_bcxx (yhid, sjid, bcid, bfh, bch, bczt) values ('yh01', 'bc_hl2', 'bc_hl2', N'一病区', '22', N'已分配')
insert into dm_xtgl_dw_bcxx_yhry (yhid, sjid, bcid, ryid, lb) values ('yh01', 'yhry_hl1', 'bc_hl1', 'ry01', N'医生')
insert into dm_xtgl_dw_bcxx_yhry (yhid, sjid, bcid, ryid, lb) values ('yh01', 'yhry_hl2', 'bc_hl1', 'ry02', N'护士')
insert into dm_xtgl_dw_bcxx_yhry (yhid, sjid, bcid, ryid, lb) values ('yh01', 'yhry_hl3', 'bc_hl2', 'ry01', N'医生')
GO
-- 蒙丽(ck_hl1): 孕38周, 两天前入院待产, 有医生诊断与入院单
insert into sj_fybj_grxx (yhid, grid, xm, xb, csrq, sfz_hm, sfz_lx, ycs_mcfmfs, dwid, zt)
    values ('yh01', 'gr_hl1', N'蒙丽', N'女', '1993-04-12', '450103199304120026', N'居民身份证', N'自然分娩', 'dw01', 0)
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, csrq, sfz_hm, kh, ycfbh, mcyj, jdrq, jdyyid, dwid, yc, cc, jd, ckdj, sbsc, zt)
    values ('yh01', 'ycf_hl1', 'gr_hl1', N'蒙丽', '1993-04-12', '450103199304120026', 'K1301', '2501300001', dateadd(day, -266, getdate()), dateadd(day, -200, getdate()), 'dw01', 'dw01', 2, 1, 1, 0, 0, 0)
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, jzkh, ry_zyh, ry_bcid, ry_bfh, ry_bch, ry_zd, bqdj, hljb, process, ryrq, ryksid, ryksmc, zdid,
        cwys, cwysid, zrhs, zrhsid, mcyj, tgcl_sc, tgcl_tz, tgcl_xy1, tgcl_xy2, tgcl_tw, tgcl_xl, fmdj, hlpg, cy, zt, last_modified)
    values ('yh01', 'ck_hl1', 'ycf_hl1', 'gr_hl1', 'dw01', 'K1301', 'ZY1301', 'bc_hl1', N'一病区', '21', N'孕38周,待产', N'一般', N'二级护理', N'待产',
        dateadd(day, -2, getdate()), 'ks01', N'产科', 'zd_hl1', N'张医生', 'ry01', N'李护士', 'ry02', dateadd(day, -266, getdate()), 160, 65, 110, 70, 36.5, 80, 0, 0, 0, 0, getdate())
insert into sj_ycf_ck_yszd (yhid, zdid, ckid, grid, dwid, zdrq, zdys, zdysid, zs, bs, bqzd, bqdj, yz, yz_zx, hljh, zt, last_modified)
    values ('yh01', 'zd_hl1', 'ck_hl1', 'gr_hl1', 'dw01', dateadd(day, -2, getdate()), N'张医生', 'ry01', N'停经38周,下腹坠胀1天', N'孕期经过顺利', N'孕38周,G2P1,待产', N'一般', 0, 0, 0, 0, getdate())
insert into sj_fybj_zzjl (yhid, sjid, mkid, zyh, grid, daid, dwid, dyb, dybid, jzkh, sq_ksid, sq_ksmc, sq_ysid, sq_ys, sq_rq, sq_yszd, js_ksid, js_ksmc, js_bcid, js_bfh, js_bch, js, zz, zz_cy, zt, last_modified)
    values ('yh01', 'zz_hl1', '204', 'ZY1301', 'gr_hl1', 'ycf_hl1', 'dw01', 'sj_ycf_ck_rydj', 'ck_hl1', 'K1301', 'ks01', N'产科', 'ry01', N'张医生', dateadd(day, -2, getdate()),
        N'孕38周,入院待产', 'ks01', N'产科', 'bc_hl1', N'一病区', '21', 1, 0, 0, 0, getdate())
GO
-- 覃芳(ck_hl2): 三天前自然分娩一活产男婴, 产后在院
insert into sj_fybj_grxx (yhid, grid, xm, xb, csrq, sfz_hm, sfz_lx, dwid, zt)
    values ('yh01', 'gr_hl2', N'覃芳', N'女', '1996-08-20', '450103199608200047', N'居民身份证', 'dw01', 0)
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, csrq, sfz_hm, kh, ycfbh, mcyj, jdrq, jdyyid, dwid, yc, cc, jd, ckdj, ckdj_fmrq, sbsc, zt)
    values ('yh01', 'ycf_hl2', 'gr_hl2', N'覃芳', '1996-08-20', '450103199608200047', 'K1302', '2501300002', dateadd(day, -280, getdate()), dateadd(day, -220, getdate()), 'dw01', 'dw01', 1, 0, 1, 1, dateadd(day, -3, getdate()), 0, 0)
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, jzkh, ry_zyh, ry_bcid, ry_bfh, ry_bch, ry_zd, bqdj, hljb, process, ryrq, ryksid, ryksmc, zdid,
        cwys, cwysid, zrhs, zrhsid, mcyj, tgcl_sc, tgcl_tz, tgcl_xy1, tgcl_xy2, tgcl_tw, tgcl_xl, fmdj, fmrq, hlpg, ry_yc_gw, cy, zt, last_modified)
    values ('yh01', 'ck_hl2', 'ycf_hl2', 'gr_hl2', 'dw01', 'K1302', 'ZY1302', 'bc_hl2', N'一病区', '22', N'孕40周,待产', N'一般', N'二级护理', N'产后',
        dateadd(day, -4, getdate()), 'ks01', N'产科', 'zd_hl2', N'张医生', 'ry01', N'李护士', 'ry02', dateadd(day, -283, getdate()), 158, 62, 115, 75, 36.8, 78, 1, dateadd(day, -3, getdate()), 0, 1, 0, 0, getdate())
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, dwid, fmsj, fmfs, ts, ts2, zt, last_modified)
    values ('yh01', 'ck_hl2', 'gr_hl2', 'dw01', dateadd(day, -3, getdate()), N'自然分娩', N'单胎', 1, 0, getdate())
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, tc, csjj, cssj, tz, sc, zt, last_modified)
    values ('yh01', 'et_hl1', 'ck_hl2', N'覃芳之子', N'男', '1', N'活产', dateadd(day, -3, getdate()), 3200, 50, 0, getdate())
insert into sj_ycf_ck_yszd (yhid, zdid, ckid, grid, dwid, zdrq, zdys, zdysid, zs, bs, bqzd, bqdj, yz, yz_zx, hljh, zt, last_modified)
    values ('yh01', 'zd_hl2', 'ck_hl2', 'gr_hl2', 'dw01', dateadd(day, -3, getdate()), N'张医生', 'ry01', N'顺产后3天', N'产程顺利', N'产后3天,G1P1', N'一般', 0, 0, 0, 0, getdate())
GO
-- 覃芳入院当天由李护士申报、赵护士长审核的难免压疮(nmyc_hl1), 其下的一次压疮评估与一次随访
insert into sj_ycf_ck_hlpg_nmyc (yhid, sjid, ckid, dwid, sbsj, sbrid, sbr, bbtj_qptw, bbtj_qptw_tzbw, xztj_sz, sh, shr, shrid, shsj, sh_yj, jc, zt, last_modified)
    values ('yh01', 'nmyc_hl1', 'ck_hl2', 'dw01', dateadd(day, -4, getdate()), 'ry02', N'李护士', 1, 1, 1, 1, N'赵护士长', 'ry_hl1', dateadd(day, -4, getdate()), N'符合', 0, 0, getdate())
insert into sj_ycf_ck_pgb_yc (yhid, ycid, ckid, grid, dwid, nmyc, nmyc_sjid, type, pgrq, yc_pgrq, yc_pgzf, yc_pgdj, yc_pgysid, yc_pgys, yc_yc_mj, yc_gyjh, yc_hlcs, zt, last_modified)
    values ('yh01', 'yc_hl1', 'ck_hl2', 'gr_hl2', 'dw01', 1, 'nmyc_hl1', N'评估', dateadd(day, -4, getdate()), dateadd(day, -4, getdate()), 11, N'高危', 'ry02', N'李护士', '2x3cm',
        N'每2小时翻身', N'气垫床,保持皮肤干燥', 0, getdate())
insert into sj_ycf_ck_pgb_yc (yhid, ycid, ckid, grid, dwid, nmyc, nmyc_sjid, type, pgrq, yc_pgrq, yc_pgzf, yc_pgdj, yc_pgysid, yc_pgys, yc_yc_mj, yc_gyjh, zt, last_modified)
    values ('yh01', 'yc_hl2', 'ck_hl2', 'gr_hl2', 'dw01', 1, 'nmyc_hl1', N'随访', dateadd(day, -1, getdate()), dateadd(day, -1, getdate()), 14, N'中危', 'ry02', N'李护士', '1x2cm',
        N'继续翻身,加强营养', 0, getdate())
GO
