-- 业务表: 列即 src/Data2 中模型的属性, 主键为 yhid 加模型 Table 特性所列的键
-- ServiceItem
create table dm_fybj_gmsfwxm (
    yhid varchar(50) not null,
    dm varchar(50) not null,
    fwdm nvarchar(max),
    mc nvarchar(max),
    primary key (yhid, dm)
)
GO

-- dm_xtgl_dw_bcxx
create table dm_xtgl_dw_bcxx (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bcid varchar(50),
    bch nvarchar(max),
    bczt nvarchar(max),
    bfh nvarchar(max),
    rz_rq datetime,
    rz_sm nvarchar(max),
    primary key (yhid, sjid)
)
GO

-- DeptExamSchedule
create table dm_xtgl_dwdm_bmks_yy (
    yhid varchar(50) not null,
    ksid varchar(50) not null,
    am nvarchar(max),
    am_kssj nvarchar(max),
    am_zzsj nvarchar(max),
    pm nvarchar(max),
    pm_kssj nvarchar(max),
    pm_zzsj nvarchar(max),
    primary key (yhid, ksid)
)
GO

-- DeptExamSlot
create table dm_xtgl_dwdm_bmks_yy_mx (
    yhid varchar(50) not null,
    xmid varchar(50) not null,
    am_rs int,
    jcsm nvarchar(max),
    jcxm nvarchar(max),
    pm_rs int,
    primary key (yhid, xmid)
)
GO

-- IcdCode
create table dm_xtgl_icd (
    yhid varchar(50) not null,
    dm varchar(50) not null,
    lb nvarchar(max),
    mc nvarchar(max),
    primary key (yhid, dm)
)
GO

-- AdminRegion
create table dm_xtgl_xzdq (
    yhid varchar(50) not null,
    dqid varchar(50) not null,
    sjdqid varchar(50),
    arrdqid varchar(200),
    dqfhmc nvarchar(max),
    dqmc nvarchar(max),
    xian nvarchar(max),
    xzjb tinyint,
    primary key (yhid, dqid)
)
GO

-- dm_xtgl_xzdq_pqyy
create table dm_xtgl_xzdq_pqyy (
    yhid varchar(50) not null,
    dqid varchar(50) not null,
    dwid varchar(50),
    primary key (yhid, dqid)
)
GO

-- FactorDictionaryEntry
create table dm_xtgl_ycf_gwys (
    yhid varchar(50) not null,
    ysid varchar(50) not null,
    dm nvarchar(max),
    dm_f nvarchar(max),
    gd bit,
    jb nvarchar(max),
    mc nvarchar(max),
    pf decimal(18,4),
    ys nvarchar(max),
    zx bit,
    primary key (yhid, ysid)
)
GO

-- dm_xtgl_ylfwxm
create table dm_xtgl_ylfwxm (
    yhid varchar(50) not null,
    dm varchar(50) not null,
    mc nvarchar(max),
    primary key (yhid, dm)
)
GO

-- OrderCatalogItem
create table dm_xtgl_yzdm (
    yhid varchar(50) not null,
    yzid varchar(50) not null,
    bzsm nvarchar(max),
    jcdd nvarchar(max),
    mc nvarchar(max),
    yzfl nvarchar(max),
    primary key (yhid, yzid)
)
GO

-- OrderCatalogItemDetail
create table dm_xtgl_yzdm_mx (
    yhid varchar(50) not null,
    mxid varchar(50) not null,
    yzid varchar(50) not null,
    xmmc nvarchar(max),
    primary key (yhid, mxid, yzid)
)
GO

-- dm_xtgl_zdlr
create table dm_xtgl_zdlr (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    zdlr nvarchar(max),
    primary key (yhid, sjid)
)
GO

-- DictionaryItem
create table dm_xtgl_zdxm (
    yhid varchar(50) not null,
    dm varchar(50) not null,
    dm_f nvarchar(max),
    mc nvarchar(max),
    zysx nvarchar(max),
    primary key (yhid, dm)
)
GO

-- sj_cszm_qf
create table sj_cszm_qf (
    yhid varchar(50) not null,
    qfid varchar(50) not null,
    primary key (yhid, qfid)
)
GO

-- FollowUpRecord
create table sj_et_xse_chfs (
    yhid varchar(50) not null,
    fsid varchar(50) not null,
    bi nvarchar(max),
    bi_ycqk nvarchar(max),
    bzsm nvarchar(max),
    cl_cs tinyint,
    clyj nvarchar(max),
    cn_liang int,
    csts int,
    db_cs tinyint,
    db_s nvarchar(max),
    db_xz nvarchar(max),
    dwid varchar(50),
    ekc nvarchar(max),
    er nvarchar(max),
    er_ycqk nvarchar(max),
    etid varchar(50),
    fbcz nvarchar(max),
    fbcz_ycqk nvarchar(max),
    fsys nvarchar(max),
    fsysid varchar(50),
    fsyy nvarchar(max),
    fsyyid varchar(50),
    gm nvarchar(max),
    gm_ycqk nvarchar(max),
    hd nvarchar(max),
    hx tinyint,
    jb nvarchar(max),
    jbbk nvarchar(max),
    jbbk_ycqk nvarchar(max),
    jd nvarchar(max),
    jd_ycqk nvarchar(max),
    jz nvarchar(max),
    jz_ycqk nvarchar(max),
    kq nvarchar(max),
    kq_ycqk nvarchar(max),
    last_modified datetime,
    mq_ckid varchar(50),
    mq_daid varchar(50),
    mq_fsid varchar(50),
    mq_grid varchar(50),
    ms nvarchar(max),
    ms_ycqk nvarchar(max),
    ot nvarchar(max),
    pf nvarchar(max),
    pf_ycqk nvarchar(max),
    qx nvarchar(max),
    qx_dx nvarchar(max),
    sc decimal(18,4),
    sfrq datetime,
    sm nvarchar(max),
    sz nvarchar(max),
    sz_ycqk nvarchar(max),
    th nvarchar(max),
    tlsc nvarchar(max),
    tw decimal(18,4),
    tz decimal(18,4),
    wszq nvarchar(max),
    wszq_ycqk nvarchar(max),
    wyfs nvarchar(max),
    wyfs_sm nvarchar(max),
    xb_cs tinyint,
    xftz nvarchar(max),
    xftz_ycqk nvarchar(max),
    xl tinyint,
    xsedn nvarchar(max),
    xsedn_sj datetime,
    yan nvarchar(max),
    yan_ycqk nvarchar(max),
    yyrq datetime,
    yyrq_xqi tinyint,
    zdyj nvarchar(max),
    zt int,
    zz bit,
    zz_jgid varchar(50),
    zz_jgmc nvarchar(max),
    zz_ksid varchar(50),
    zz_ksmc nvarchar(max),
    zz_yy nvarchar(max),
    primary key (yhid, fsid)
)
GO

-- MedicalHistoryRecord
create table sj_fybj_bsjl (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bsdm nvarchar(max),
    bsmc nvarchar(max),
    djsj datetime,
    djys nvarchar(max),
    djyy nvarchar(max),
    dl nvarchar(max),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    last_modified datetime,
    lbmc nvarchar(max),
    sm nvarchar(max),
    zt int,
    zy bit,
    primary key (yhid, sjid)
)
GO

-- sj_fybj_ddjl
create table sj_fybj_ddjl (
    yhid varchar(50) not null,
    ddid varchar(50) not null,
    dd_dwid varchar(50),
    dd_dwmc nvarchar(max),
    dd_fs nvarchar(max),
    dd_rq datetime,
    dd_ryid varchar(50),
    dd_sm nvarchar(max),
    dd_title nvarchar(max),
    dd_xm nvarchar(max),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    fk bit,
    fk_qr bit,
    fk_rq datetime,
    fk_sm nvarchar(max),
    js_dwid varchar(50),
    js_dwmc nvarchar(max),
    js_ryid varchar(50),
    js_xm nvarchar(max),
    last_modified datetime,
    ywlx nvarchar(max),
    zt int,
    primary key (yhid, ddid)
)
GO

-- FreeServiceRecord
create table sj_fybj_gmsfw (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dybid varchar(50),
    fwjgid varchar(50),
    fwjgmc nvarchar(max),
    fwr nvarchar(max),
    fwrq datetime,
    tj bit,
    tjjgid varchar(50),
    tjjgmc nvarchar(max),
    tjr nvarchar(max),
    tjrid varchar(50),
    tjrq datetime,
    primary key (yhid, sjid)
)
GO

-- AllergyRecord
create table sj_fybj_gmsj (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dl nvarchar(max),
    dm nvarchar(max),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    fxsd nvarchar(max),
    fxsj nvarchar(max),
    fxyz nvarchar(max),
    fxyz2 tinyint,
    grid varchar(50),
    jcdw nvarchar(max),
    jcsj datetime,
    jcys nvarchar(max),
    jczt int,
    last_modified datetime,
    lbmc nvarchar(max),
    mc nvarchar(max),
    sm nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- PatientInfo
create table sj_fybj_grxx (
    yhid varchar(50) not null,
    grid varchar(50) not null,
    bs_grs nvarchar(max),
    bz nvarchar(max),
    csrq datetime,
    cxfl nvarchar(max),
    czfl nvarchar(max),
    dwid varchar(50),
    gj nvarchar(max),
    hjfl nvarchar(max),
    hkdz_arrdqid varchar(50),
    hkdz_dqfhmc nvarchar(max),
    hkdz_dqid varchar(50),
    hkdz_mx nvarchar(max),
    jtzz_arrdqid varchar(50),
    jtzz_dqfhmc nvarchar(max),
    jtzz_dqid varchar(50),
    jtzz_mx nvarchar(max),
    last_modified datetime,
    mz nvarchar(max),
    sfz_hm nvarchar(max),
    sfz_lx nvarchar(max),
    whcd nvarchar(max),
    xb nvarchar(max),
    xm nvarchar(max),
    ycs_cc int,
    ycs_gwy tinyint,
    ycs_mcfmfs nvarchar(max),
    ycs_mcfmsj datetime,
    ycs_nc tinyint,
    ycs_pgc tinyint,
    ycs_ptt tinyint,
    ycs_qc_rszzfs nvarchar(max),
    ycs_qc_rszzsj datetime,
    ycs_qt nvarchar(max),
    ycs_qxe_qxys nvarchar(max),
    ycs_qxe_sl tinyint,
    ycs_rglc tinyint,
    ycs_sc tinyint,
    ycs_ssc tinyint,
    ycs_st tinyint,
    ycs_xsesw tinyint,
    ycs_yc int,
    ycs_ydzc tinyint,
    ycs_ywlc tinyint,
    ycs_zc tinyint,
    ycs_zn_n nvarchar(max),
    ycs_zn_v nvarchar(max),
    ycs_zqyc tinyint,
    ycs_zrlc tinyint,
    yjs_cc int,
    yjs_jj bit,
    yjs_jj_n nvarchar(max),
    yjs_jj_ssjj bit,
    yjs_jj_y tinyint,
    yjs_jq nvarchar(max),
    yjs_l nvarchar(max),
    yjs_s nvarchar(max),
    yjs_tj nvarchar(max),
    yjs_xk nvarchar(max),
    yjs_zq nvarchar(max),
    zt int,
    primary key (yhid, grid)
)
GO

-- PartnerPersonalInfo
create table sj_fybj_grxx_ar (
    yhid varchar(50) not null,
    grid varchar(50) not null,
    bz nvarchar(max),
    csrq datetime,
    cxfl nvarchar(max),
    czfl nvarchar(max),
    dwid varchar(50),
    fn_grid varchar(50),
    fn_gx nvarchar(max),
    gj nvarchar(max),
    hjfl nvarchar(max),
    hkdz_arrdqid varchar(50),
    hkdz_dqfhmc nvarchar(max),
    hkdz_dqid varchar(50),
    hkdz_mx nvarchar(max),
    jtzz_arrdqid varchar(50),
    jtzz_dqfhmc nvarchar(max),
    jtzz_dqid varchar(50),
    jtzz_mx nvarchar(max),
    last_modified datetime,
    mz nvarchar(max),
    sfz_hm nvarchar(max),
    sfz_lx nvarchar(max),
    whcd nvarchar(max),
    xb nvarchar(max),
    xm nvarchar(max),
    xx_abo nvarchar(max),
    xx_rh nvarchar(max),
    zt int,
    primary key (yhid, grid)
)
GO

-- DiagnosisRecord
create table sj_fybj_jbsj (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dl nvarchar(max),
    dwid varchar(50),
    grid varchar(50),
    icd10_bm nvarchar(max),
    icd10_mc nvarchar(max),
    last_modified datetime,
    lbmc nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- VisitRecord
create table sj_fybj_jzjl (
    yhid varchar(50) not null,
    jzid varchar(50) not null,
    bssm nvarchar(max),
    cbzd nvarchar(max),
    daid varchar(50),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    ghid varchar(50),
    grid varchar(50),
    jzdh nvarchar(max),
    jzkh nvarchar(max),
    jzksid varchar(50),
    jzksmc nvarchar(max),
    jzlb nvarchar(max),
    jzrq datetime,
    jzys nvarchar(max),
    jzysid varchar(50),
    jzyy nvarchar(max),
    jzyyid varchar(50),
    last_modified datetime,
    mkid varchar(50),
    patientid varchar(50),
    process nvarchar(max),
    wxcf bit,
    wxyz bit,
    zdjl nvarchar(max),
    zdksid varchar(50),
    zdksmc nvarchar(max),
    zdsj datetime,
    zdys nvarchar(max),
    zdysid varchar(50),
    zssm nvarchar(max),
    zt int,
    primary key (yhid, jzid)
)
GO

-- ExternalReport
create table sj_fybj_jzjl_wybg (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bgjg nvarchar(max),
    bglx nvarchar(max),
    bgmc nvarchar(max),
    bgurl nvarchar(max),
    bzsm nvarchar(max),
    daid varchar(50),
    dwid varchar(50),
    grid varchar(50),
    jzid varchar(50),
    last_modified datetime,
    scrq datetime,
    scys nvarchar(max),
    scysid varchar(50),
    scyy nvarchar(max),
    scyyid varchar(50),
    zt int,
    primary key (yhid, sjid)
)
GO

-- Appointment
create table sj_fybj_ksyyjz (
    yhid varchar(50) not null,
    yyid varchar(50) not null,
    dwid varchar(50),
    ksid varchar(50),
    ksmc nvarchar(max),
    last_modified datetime,
    lxdh nvarchar(max),
    nl tinyint,
    personid varchar(50),
    qd bit,
    qx bit,
    qx_sm nvarchar(max),
    qxsj datetime,
    xb nvarchar(max),
    xm nvarchar(max),
    yyrq datetime,
    yyrq_xq nvarchar(max),
    yysd nvarchar(max),
    yyxm nvarchar(max),
    zt int,
    primary key (yhid, yyid)
)
GO

-- MaternalBasicInfo
create table sj_fybj_kxx (
    yhid varchar(50) not null,
    kxxid varchar(50) not null,
    dwid varchar(50) not null,
    fkdwid varchar(50),
    fkdwmc nvarchar(max),
    fkr nvarchar(max),
    fkrq datetime,
    grid varchar(50),
    kh nvarchar(max),
    klx nvarchar(max),
    last_modified datetime,
    patientid varchar(50),
    rylb nvarchar(max),
    zt int,
    zxk bit,
    primary key (yhid, kxxid, dwid)
)
GO

-- SatisfactionSurvey
create table sj_fybj_myddc (
    yhid varchar(50) not null,
    pjid varchar(50) not null,
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    grid varchar(50),
    jyhjpj tinyint,
    jzfwpj tinyint,
    last_modified datetime,
    qr bit,
    qr_rq datetime,
    qrrid varchar(50),
    qrrxm nvarchar(max),
    qtjy nvarchar(max),
    ywmk nvarchar(max),
    zt int,
    zyfwpj tinyint,
    primary key (yhid, pjid)
)
GO

-- sj_fybj_tsqkdj
create table sj_fybj_tsqkdj (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bz nvarchar(max),
    daid varchar(50),
    djjgid varchar(50),
    djjgmc nvarchar(max),
    djr nvarchar(max),
    djrid varchar(50),
    djrq datetime,
    dyb nvarchar(max),
    last_modified datetime,
    qkjj nvarchar(max),
    qksm nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- sj_fybj_yysw_cszm
create table sj_fybj_yysw_cszm (
    yhid varchar(50) not null,
    swid varchar(50) not null,
    dwid varchar(50),
    last_modified datetime,
    zt int,
    primary key (yhid, swid)
)
GO

-- AppointmentRecord
create table sj_fybj_yysw_wcbj (
    yhid varchar(50) not null,
    swid varchar(50) not null,
    ar_hkdz_arrdqid varchar(50),
    ar_hkdz_dqfhmc nvarchar(max),
    ar_hkdz_dqid varchar(50),
    ar_sfzh nvarchar(max),
    bz nvarchar(max),
    csrq datetime,
    dwid varchar(50),
    hkdz_arrdqid varchar(50),
    hkdz_dqfhmc nvarchar(max),
    hkdz_dqid varchar(50),
    jtzz_arrdqid varchar(50),
    jtzz_dqfhmc nvarchar(max),
    jtzz_dqid varchar(50),
    last_modified datetime,
    lxr_xm nvarchar(max),
    mcyj datetime,
    qr bit,
    qr_dyb nvarchar(max),
    qr_dybid varchar(50),
    qr_rq datetime,
    qr_sm nvarchar(max),
    qr_status nvarchar(max),
    qr_ys nvarchar(max),
    qr_ysid varchar(50),
    qrjd bit,
    ycs_pgc tinyint,
    ycs_rglc tinyint,
    ycs_ydzc tinyint,
    ycs_ywlc tinyint,
    ycs_zc tinyint,
    ycs_zqyc tinyint,
    ycs_zrlc tinyint,
    yjs_cc int,
    yjs_jq nvarchar(max),
    yjs_l nvarchar(max),
    yjs_s nvarchar(max),
    yjs_tj nvarchar(max),
    yjs_xk nvarchar(max),
    yjs_zq nvarchar(max),
    zt int,
    primary key (yhid, swid)
)
GO

-- sj_fybj_yysw_yqdj
create table sj_fybj_yysw_yqdj (
    yhid varchar(50) not null,
    swid varchar(50) not null,
    ar_hkdz_arrdqid varchar(50),
    ar_hkdz_dqfhmc nvarchar(max),
    ar_hkdz_dqid varchar(50),
    dwid varchar(50),
    hkdz_arrdqid varchar(50),
    hkdz_dqfhmc nvarchar(max),
    hkdz_dqid varchar(50),
    jtzz_arrdqid varchar(50),
    jtzz_dqfhmc nvarchar(max),
    jtzz_dqid varchar(50),
    last_modified datetime,
    zt int,
    primary key (yhid, swid)
)
GO

-- AppointmentNotice
create table sj_fybj_yytz (
    yhid varchar(50) not null,
    yyid varchar(50) not null,
    daid varchar(50),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    gb bit,
    gq bit,
    last_modified datetime,
    send bit,
    wxts nvarchar(max),
    xxtx bit,
    yd bit,
    yyfl nvarchar(max),
    yylr nvarchar(max),
    yyrq datetime,
    yyrq_jgts int,
    yyrq_sd nvarchar(max),
    yyrq_sd_unit nvarchar(max),
    yyrq_sd_value nvarchar(max),
    yyrq_sj nvarchar(max),
    yyrq_xqi tinyint,
    zt int,
    primary key (yhid, yyid)
)
GO

-- sj_fybj_yytz_yyqd
create table sj_fybj_yytz_yyqd (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bzsm nvarchar(max),
    dwid varchar(50),
    last_modified datetime,
    yyid varchar(50),
    yzid varchar(50),
    zt int,
    primary key (yhid, sjid)
)
GO

-- OrderRecord
create table sj_fybj_yzjl (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dwid varchar(50),
    dy bit,
    fhr nvarchar(max),
    fhrid varchar(50),
    free bit,
    hdr nvarchar(max),
    hdrid varchar(50),
    jzid varchar(50),
    last_modified datetime,
    lrr nvarchar(max),
    lrrid varchar(50),
    lrsj datetime,
    process nvarchar(max),
    sl int,
    xh int,
    yz_hdsj datetime,
    yz_zxqr bit,
    yz_zxqrr nvarchar(max),
    yz_zxqrrid varchar(50),
    yz_zxqrsj datetime,
    yz_zxsj datetime,
    yzdh nvarchar(max),
    yzfl nvarchar(max),
    yzid varchar(50),
    yzmc nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- PrescriptionRecord
create table sj_fybj_yzjl_cfd (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    primary key (yhid, sjid)
)
GO

-- sj_fybj_yzjl_cfd_mx
create table sj_fybj_yzjl_cfd_mx (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    primary key (yhid, sjid)
)
GO

-- LabOrderRecord
create table sj_fybj_yzjl_hyjc (
    yhid varchar(50) not null,
    hyid varchar(50) not null,
    dwid varchar(50),
    hyjg nvarchar(max),
    jglx nvarchar(max),
    jzid varchar(50),
    last_modified datetime,
    shsj datetime,
    shys nvarchar(max),
    shysid varchar(50),
    yqmc nvarchar(max),
    yzid varchar(50),
    zt int,
    zxsj datetime,
    zxys nvarchar(max),
    zxysid varchar(50),
    primary key (yhid, hyid)
)
GO

-- LabOrderItem
create table sj_fybj_yzjl_hyjc_mx (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bz nvarchar(max),
    ckbz nvarchar(max),
    dw nvarchar(max),
    dwid varchar(50),
    hyid varchar(50),
    jg nvarchar(max),
    jzid varchar(50),
    last_modified datetime,
    pj nvarchar(max),
    xh int,
    xmmc nvarchar(max),
    ywsx nvarchar(max),
    yzid varchar(50),
    zt int,
    primary key (yhid, sjid)
)
GO

-- ExamResultRecord
create table sj_fybj_yzjl_yxjc (
    yhid varchar(50) not null,
    yxid varchar(50) not null,
    dwid varchar(50),
    img bit,
    jglx nvarchar(max),
    jzid varchar(50),
    last_modified datetime,
    shsj datetime,
    shys nvarchar(max),
    shysid varchar(50),
    xh int,
    yxjg nvarchar(max),
    yxjl nvarchar(max),
    yxlr nvarchar(max),
    yzid varchar(50),
    zt int,
    zxsj datetime,
    zxys nvarchar(max),
    zxysid varchar(50),
    primary key (yhid, yxid)
)
GO

-- ImagingFile
create table sj_fybj_yzjl_yxjc_yx (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    img nvarchar(max),
    jzid varchar(50),
    last_modified datetime,
    yxid varchar(50),
    yxlx nvarchar(max),
    yzid varchar(50),
    zt int,
    primary key (yhid, sjid)
)
GO

-- sj_fybj_zdjl
create table sj_fybj_zdjl (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bzsm nvarchar(max),
    czjgid varchar(50),
    czjgmc nvarchar(max),
    czr nvarchar(max),
    czrid varchar(50),
    czsj datetime,
    czsm nvarchar(max),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    js_dwid varchar(50),
    js_dwmc nvarchar(max),
    js_qr bit,
    js_qrr nvarchar(max),
    js_qrrid varchar(50),
    js_qrsj datetime,
    js_sm nvarchar(max),
    js_success bit,
    last_modified datetime,
    type nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- ReferralRecord
create table sj_fybj_zzjl (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    daid varchar(50),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    grid varchar(50),
    hyqk nvarchar(max),
    js bit,
    js_bch nvarchar(max),
    js_bcid varchar(50),
    js_bfh nvarchar(max),
    js_jsys nvarchar(max),
    js_jsysid varchar(50),
    js_ksid varchar(50),
    js_ksmc nvarchar(max),
    js_rq datetime,
    jzkh nvarchar(max),
    last_modified datetime,
    lxdh nvarchar(max),
    lxr_gx nvarchar(max),
    lxr_lxdh nvarchar(max),
    lxr_xm nvarchar(max),
    mkid varchar(50),
    patientid varchar(50),
    sq_brly nvarchar(max),
    sq_ksid varchar(50),
    sq_ksmc nvarchar(max),
    sq_rq datetime,
    sq_wjqk nvarchar(max),
    sq_ys nvarchar(max),
    sq_ysid varchar(50),
    sq_yszd nvarchar(max),
    yjje decimal(18,4),
    zffs nvarchar(max),
    zt int,
    zyh nvarchar(max),
    zz bit,
    zz_cy bit,
    zz_rq datetime,
    zz_ys nvarchar(max),
    zz_ysid varchar(50),
    zz_yy nvarchar(max),
    primary key (yhid, sjid)
)
GO

-- sj_lasc_scdj
create table sj_lasc_scdj (
    yhid varchar(50) not null,
    djid varchar(50) not null,
    grid varchar(50),
    lasc_rq datetime,
    lasc_scdwid varchar(50),
    lasc_sm nvarchar(max),
    scbh nvarchar(max),
    primary key (yhid, djid)
)
GO

-- sj_link_outkey
create table sj_link_outkey (
    yhid varchar(50) not null,
    dyb varchar(50) not null,
    dybid varchar(50) not null,
    last_modified datetime,
    outkey nvarchar(max),
    outkey1 nvarchar(max),
    zt int,
    primary key (yhid, dyb, dybid)
)
GO

-- CustomFieldRecord
create table sj_myzd_jbzl (
    yhid varchar(50) not null,
    dybid varchar(50) not null,
    gldw nvarchar(max),
    gldwid varchar(50),
    ja bit,
    ja_yy nvarchar(max),
    primary key (yhid, dybid)
)
GO

-- sj_photo_img
create table sj_photo_img (
    yhid varchar(50) not null,
    tjbmc varchar(50) not null,
    tjid varchar(50) not null,
    primary key (yhid, tjbmc, tjid)
)
GO

-- sj_photo_yzjl
create table sj_photo_yzjl (
    yhid varchar(50) not null,
    tjbmc varchar(50) not null,
    tjid varchar(50) not null,
    primary key (yhid, tjbmc, tjid)
)
GO

-- sj_sign_img
create table sj_sign_img (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    cjr nvarchar(max),
    fwrq nvarchar(max),
    txsm nvarchar(max),
    primary key (yhid, sjid)
)
GO

-- sj_user_command
create table sj_user_command (
    yhid varchar(50) not null,
    commandid varchar(50) not null,
    com_rq datetime,
    command nvarchar(max),
    czyid varchar(50),
    dwid varchar(50),
    last_modified datetime,
    suc bit,
    zt int,
    primary key (yhid, commandid)
)
GO

-- sj_wz_kcb
create table sj_wz_kcb (
    yhid varchar(50) not null,
    kcid varchar(50) not null,
    primary key (yhid, kcid)
)
GO

-- PrenatalPrescriptionMode
create table sj_ycf_chfs_cffs (
    yhid varchar(50) not null,
    fsid varchar(50) not null,
    bqzd nvarchar(max),
    bzsm nvarchar(max),
    ch42 bit,
    ckid varchar(50),
    cksf bit,
    db nvarchar(max),
    dwid varchar(50),
    el nvarchar(max),
    el_liang nvarchar(max),
    el_s nvarchar(max),
    el_x nvarchar(max),
    el_ycqk nvarchar(max),
    fbsk nvarchar(max),
    fsys nvarchar(max),
    fsysid varchar(50),
    fsyy nvarchar(max),
    fsyyid varchar(50),
    gg tinyint,
    gjsk nvarchar(max),
    grid varchar(50),
    hysk nvarchar(max),
    jkqk nvarchar(max),
    last_modified datetime,
    mb tinyint,
    rf nvarchar(max),
    rf_ycqk nvarchar(max),
    rfhz nvarchar(max),
    rt nvarchar(max),
    rz nvarchar(max),
    sffs nvarchar(max),
    sfrq datetime,
    sfsd nvarchar(max),
    skbzsm nvarchar(max),
    tw decimal(18,4),
    xb nvarchar(max),
    xlqk nvarchar(max),
    xy1 int,
    xy2 int,
    ycfid varchar(50),
    yszd nvarchar(max),
    yyrq datetime,
    yyrq_xqi nvarchar(max),
    zgfj nvarchar(max),
    zgfj_ycqk nvarchar(max),
    zt int,
    zz bit,
    zz_jgid varchar(50),
    zz_jgmc nvarchar(max),
    zz_ksid varchar(50),
    zz_ksmc nvarchar(max),
    zz_yy nvarchar(max),
    primary key (yhid, fsid)
)
GO

-- PrenatalExamRecord
create table sj_ycf_chkfzl (
    yhid varchar(50) not null,
    ycfid varchar(50) not null,
    dwid varchar(50),
    kfzl bit,
    kfzl_bzsm nvarchar(max),
    kfzl_js bit,
    kfzl_jslx nvarchar(max),
    kfzl_jsr nvarchar(max),
    kfzl_jsrid varchar(50),
    kfzl_jssj datetime,
    kfzl_kssj datetime,
    kfzl_state nvarchar(max),
    kfzl_zd_dyb nvarchar(max),
    kfzl_zd_dybid varchar(50),
    kfzl_zddwid varchar(50),
    kfzl_zddwmc nvarchar(max),
    kfzl_zdys nvarchar(max),
    kfzl_zdysid varchar(50),
    last_modified datetime,
    zdrq datetime,
    zt int,
    primary key (yhid, ycfid)
)
GO

-- sj_ycf_chkfzl_zljh
create table sj_ycf_chkfzl_zljh (
    yhid varchar(50) not null,
    jhid varchar(50) not null,
    dwid varchar(50),
    jhrq datetime,
    kfys nvarchar(max),
    kfysid varchar(50),
    kfzlxm nvarchar(max),
    last_modified datetime,
    title nvarchar(max),
    ycfid varchar(50),
    zlcs int,
    zlksid varchar(50),
    zlksmc nvarchar(max),
    zlwc bit,
    zlwc_kfpd nvarchar(max),
    zlwc_kfpdsj datetime,
    zlwc_kfpdys nvarchar(max),
    zlwc_kfpdysid varchar(50),
    zlwc_lczd nvarchar(max),
    zlwc_sj datetime,
    zlwc_sm nvarchar(max),
    zlwc_state nvarchar(max),
    zt int,
    primary key (yhid, jhid)
)
GO

-- sj_ycf_chkfzl_zljl
create table sj_ycf_chkfzl_zljl (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    brqk nvarchar(max),
    bzsm nvarchar(max),
    dwid varchar(50),
    jhid varchar(50),
    jlr nvarchar(max),
    jlrid varchar(50),
    last_modified datetime,
    ycfid varchar(50),
    zl bit,
    zl_state nvarchar(max),
    zlksid varchar(50),
    zlksmc nvarchar(max),
    zllr nvarchar(max),
    zlr nvarchar(max),
    zlrid varchar(50),
    zlrq datetime,
    zlxm_id varchar(50),
    zlxm_mc nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- LaborProgressEntity
create table sj_ycf_ck_ccjl (
    yhid varchar(50) not null,
    ccid varchar(50) not null,
    bfz nvarchar(max),
    ccmc nvarchar(max),
    ccs bit,
    ccs_ds decimal(18,4),
    ccs_ld decimal(18,4),
    ckid varchar(50),
    cxl decimal(18,4),
    dwid varchar(50),
    gcjcz nvarchar(max),
    gg decimal(18,4),
    gj_zd nvarchar(max),
    gk_dx decimal(18,4),
    grid varchar(50),
    gscxsj int,
    gsjxsj nvarchar(max),
    gsqd nvarchar(max),
    hbz nvarchar(max),
    hx int,
    hypfzb nvarchar(max),
    jlr nvarchar(max),
    jlrid varchar(50),
    jlsj datetime,
    ksbz nvarchar(max),
    kssj datetime,
    last_modified datetime,
    mb int,
    pgcyqk nvarchar(max),
    spo decimal(18,4),
    tm nvarchar(max),
    tm_jcfs nvarchar(max),
    tm_pmfs nvarchar(max),
    tm_pmsj datetime,
    ttpf int,
    tw decimal(18,4),
    xlgd nvarchar(max),
    xy1 decimal(18,4),
    xy2 decimal(18,4),
    zt int,
    primary key (yhid, ccid)
)
GO

-- HandoverRecord
create table sj_ycf_ck_ccjl_jjjl (
    yhid varchar(50) not null,
    jjid varchar(50) not null,
    ckid varchar(50),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    dybsm nvarchar(max),
    grid varchar(50),
    jsjs datetime,
    jsksid varchar(50),
    jsksmc nvarchar(max),
    jsqz bit,
    jsr nvarchar(max),
    jsrid varchar(50),
    last_modified datetime,
    tbhs nvarchar(max),
    tbhsid varchar(50),
    tbksid varchar(50),
    tbksmc nvarchar(max),
    tbsj datetime,
    xdbl nvarchar(max),
    xdyp nvarchar(max),
    zt tinyint,
    primary key (yhid, jjid)
)
GO

-- DeliveryRecord
create table sj_ycf_ck_fmdj (
    yhid varchar(50) not null,
    ckid varchar(50) not null,
    bzsm nvarchar(max),
    csd_arrdqid varchar(50),
    csd_dqfhmc nvarchar(max),
    csd_dqid varchar(50),
    csddfl nvarchar(max),
    dwid varchar(50),
    fhys nvarchar(max),
    fhysid varchar(50),
    fhzs_n int,
    fhzs_w int,
    fmfs nvarchar(max),
    fmsj datetime,
    fmtsqk nvarchar(max),
    fmyz nvarchar(max),
    fmyz2 int,
    gjls nvarchar(max),
    gjls_bw int,
    gjls_cd decimal(18,4),
    grid varchar(50),
    hylscd nvarchar(max),
    hyqk nvarchar(max),
    hyqkfh nvarchar(max),
    hysz nvarchar(max),
    hyxz nvarchar(max),
    jsys nvarchar(max),
    jsysid varchar(50),
    jsyy nvarchar(max),
    jsyyid varchar(50),
    last_modified datetime,
    sszz nvarchar(max),
    tfw nvarchar(max),
    tpmc bit,
    tpmc_cc nvarchar(max),
    tpmc_qs nvarchar(max),
    tpmc_sl int,
    tpmc_tp_z decimal(18,4),
    tpmcfs nvarchar(max),
    tpmcqk nvarchar(max),
    tpmcsj datetime,
    tpmcycqk nvarchar(max),
    ts nvarchar(max),
    ts2 int,
    wjqk nvarchar(max),
    wjqk_qj nvarchar(max),
    wjqk_zz nvarchar(max),
    ysqk_h nvarchar(max),
    ysqk_h_liang decimal(18,4),
    ysqk_q nvarchar(max),
    ysqk_q_liang decimal(18,4),
    zdys nvarchar(max),
    zdysid varchar(50),
    zg nvarchar(max),
    zt int,
    zz nvarchar(max),
    zz_ks nvarchar(max),
    zz_sm nvarchar(max),
    zz_yy nvarchar(max),
    primary key (yhid, ckid)
)
GO

-- NursingRound
create table sj_ycf_ck_hlcf (
    yhid varchar(50) not null,
    cfid varchar(50) not null,
    bch nvarchar(max),
    bcsm nvarchar(max),
    bfh nvarchar(max),
    bqdj nvarchar(max),
    bzsm nvarchar(max),
    cflb nvarchar(max),
    cfsd nvarchar(max),
    cfsj datetime,
    cfsj_xc datetime,
    cftm nvarchar(max),
    ckid varchar(50),
    cyr nvarchar(max),
    cyrid varchar(50),
    dqbq nvarchar(max),
    dwid varchar(50),
    grid varchar(50),
    hlcs nvarchar(max),
    hljb nvarchar(max),
    hlmb nvarchar(max),
    hlwt nvarchar(max),
    hlxg nvarchar(max),
    hszdp nvarchar(max),
    hx decimal(18,4),
    last_modified datetime,
    ldr nvarchar(max),
    ldrid varchar(50),
    lrr nvarchar(max),
    lrrid varchar(50),
    mb decimal(18,4),
    tw decimal(18,4),
    xy1 decimal(18,4),
    xy2 decimal(18,4),
    zcr nvarchar(max),
    zcrid varchar(50),
    zlgc nvarchar(max),
    zt int,
    zyh nvarchar(max),
    primary key (yhid, cfid)
)
GO

-- NursingPlan
create table sj_ycf_ck_hljh (
    yhid varchar(50) not null,
    jhid varchar(50) not null,
    bi_pgdj nvarchar(max),
    bqdj nvarchar(max),
    ckid varchar(50),
    dd_pgdj nvarchar(max),
    dg_pgdj nvarchar(max),
    dwid varchar(50),
    grid varchar(50),
    hlcs nvarchar(max),
    hljb nvarchar(max),
    hlmb nvarchar(max),
    hlpj nvarchar(max),
    hlwt nvarchar(max),
    jhr nvarchar(max),
    jhrid varchar(50),
    jhrq datetime,
    jhrq_zz datetime,
    last_modified datetime,
    tt_pgdj nvarchar(max),
    ty bit,
    vte_pgdj nvarchar(max),
    yc_pgdj nvarchar(max),
    zdid varchar(50),
    zkhs nvarchar(max),
    zkhsid varchar(50),
    zrhs nvarchar(max),
    zrhsid varchar(50),
    zt int,
    primary key (yhid, jhid)
)
GO

-- NursingRecordEntity
create table sj_ycf_ck_hljl (
    yhid varchar(50) not null,
    hlid varchar(50) not null,
    bch nvarchar(max),
    bfh nvarchar(max),
    bq nvarchar(max),
    bzsm nvarchar(max),
    ckid varchar(50),
    dwid varchar(50),
    el nvarchar(max),
    el_liang nvarchar(max),
    fz nvarchar(max),
    gg nvarchar(max),
    gkkd decimal(18,4),
    grid varchar(50),
    gs nvarchar(max),
    gscxsj int,
    gsjxsj nvarchar(max),
    hdqk nvarchar(max),
    hlhs nvarchar(max),
    hlhsid varchar(50),
    hlsd nvarchar(max),
    hlsj datetime,
    hlsj_xc datetime,
    hlxg nvarchar(max),
    hlzd nvarchar(max),
    hycx nvarchar(max),
    jsqk nvarchar(max),
    ksid varchar(50),
    ksmc nvarchar(max),
    last_modified datetime,
    mrwy_axbr nvarchar(max),
    mrwy_cmrwy nvarchar(max),
    mrwy_myts nvarchar(max),
    mrwy_pfjc nvarchar(max),
    mrwy_przszq nvarchar(max),
    mrwy_wnpnznf nvarchar(max),
    mrwy_znsfzq nvarchar(max),
    mrwy_zsx nvarchar(max),
    pq nvarchar(max),
    qx nvarchar(max),
    rf_rfzt nvarchar(max),
    rf_rz nvarchar(max),
    skqk nvarchar(max),
    smqk nvarchar(max),
    spo decimal(18,4),
    syds int,
    sz nvarchar(max),
    tm nvarchar(max),
    tm_pmsj datetime,
    ttpf int,
    tz_hx int,
    tz_mb decimal(18,4),
    tz_tw decimal(18,4),
    xy1 decimal(18,4),
    xy2 decimal(18,4),
    ydcx nvarchar(max),
    ys_l nvarchar(max),
    ys_xz nvarchar(max),
    yz nvarchar(max),
    yz2 int,
    yz_dw nvarchar(max),
    zgss nvarchar(max),
    zt tinyint,
    zyh nvarchar(max),
    primary key (yhid, hlid)
)
GO

-- IntakeOutputEntity
create table sj_ycf_ck_hljl_crl (
    yhid varchar(50) not null,
    crid varchar(50) not null,
    bzsm nvarchar(max),
    ckid varchar(50),
    cl_db decimal(18,4),
    cl_ny decimal(18,4),
    cl_qt nvarchar(max),
    cl_wy decimal(18,4),
    cl_yl_y decimal(18,4),
    cl_yl_z decimal(18,4),
    dwid varchar(50),
    hlid varchar(50),
    jlhs nvarchar(max),
    jlhsid varchar(50),
    jlsj datetime,
    last_modified datetime,
    rl_dw nvarchar(max),
    rl_liang decimal(18,4),
    rl_mc nvarchar(max),
    zt int,
    primary key (yhid, crid)
)
GO

-- CatheterEntity
create table sj_ycf_ck_hljl_dg (
    yhid varchar(50) not null,
    dgid varchar(50) not null,
    bg bit,
    bzsm nvarchar(max),
    ckid varchar(50),
    dgmc nvarchar(max),
    dgqk nvarchar(max),
    dwid varchar(50),
    hlid varchar(50),
    jlhs nvarchar(max),
    jlhsid varchar(50),
    jlsj datetime,
    last_modified datetime,
    sjid varchar(50),
    zt int,
    primary key (yhid, dgid)
)
GO

-- NewbornNursingRecordEntity
create table sj_ycf_ck_hljl_xsehl (
    yhid varchar(50) not null,
    hlid varchar(50) not null,
    etid varchar(50) not null,
    aq_gdpg nvarchar(max),
    aq_sy nvarchar(max),
    aq_sy_pg nvarchar(max),
    aq_wdpg nvarchar(max),
    aq_wxwd decimal(18,4),
    cn_cs tinyint,
    cn_liang decimal(18,4),
    db_cs tinyint,
    db_xz nvarchar(max),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    hl_bzsm nvarchar(max),
    hl_fs nvarchar(max),
    hl_kqhl nvarchar(max),
    hl_my nvarchar(max),
    hl_pfhl nvarchar(max),
    hl_qbhl nvarchar(max),
    hl_tbhl nvarchar(max),
    hl_ybhl nvarchar(max),
    hlksid varchar(50),
    hlksmc nvarchar(max),
    hlr nvarchar(max),
    hlrid varchar(50),
    hlsj datetime,
    hlsj_xc datetime,
    hx_whpb nvarchar(max),
    hx_xt nvarchar(max),
    hx_xt_l decimal(18,4),
    hx_xt_xz nvarchar(max),
    hx_yl nvarchar(max),
    hx_yl_ll decimal(18,4),
    last_modified datetime,
    tz_hx tinyint,
    tz_mb tinyint,
    tz_tw decimal(18,4),
    tz_tz decimal(18,4),
    tz_xyhl decimal(18,4),
    wyfs nvarchar(max),
    xb_cs tinyint,
    zt int,
    zz_fy nvarchar(max),
    zz_jb nvarchar(max),
    zz_jzl nvarchar(max),
    zz_ks nvarchar(max),
    zz_pf nvarchar(max),
    zz_szwn nvarchar(max),
    zz_tb nvarchar(max),
    primary key (yhid, hlid, etid)
)
GO

-- sj_ycf_ck_hlpg
create table sj_ycf_ck_hlpg (
    yhid varchar(50) not null,
    pgid varchar(50) not null,
    bmi decimal(18,4),
    bq nvarchar(max),
    bzsm nvarchar(max),
    ckid varchar(50),
    dwid varchar(50),
    grid varchar(50),
    gtnl nvarchar(max),
    hljb nvarchar(max),
    jstd nvarchar(max),
    kq_nm nvarchar(max),
    kq_yc nvarchar(max),
    last_modified datetime,
    ljnl nvarchar(max),
    mb decimal(18,4),
    pf nvarchar(max),
    pf_yc nvarchar(max),
    pf_yc_bw nvarchar(max),
    pf_yc_fw nvarchar(max),
    pgksid varchar(50),
    pgksmc nvarchar(max),
    pgrq datetime,
    pgsd nvarchar(max),
    pgys nvarchar(max),
    pgysid varchar(50),
    px_db nvarchar(max),
    px_db_fx int,
    px_xb nvarchar(max),
    qxzt nvarchar(max),
    ryxj nvarchar(max),
    sc decimal(18,4),
    shxg_sm nvarchar(max),
    shxg_sm_xs decimal(18,4),
    shxg_sm_yw nvarchar(max),
    shxg_sm_yw_sm nvarchar(max),
    shxg_xy nvarchar(max),
    shxg_yj nvarchar(max),
    sl nvarchar(max),
    sl_ycqk nvarchar(max),
    sz nvarchar(max),
    tl nvarchar(max),
    tl_ycqk nvarchar(max),
    tw decimal(18,4),
    tx nvarchar(max),
    tz decimal(18,4),
    xl decimal(18,4),
    xy1 decimal(18,4),
    xy2 decimal(18,4),
    ysxg nvarchar(max),
    ysxg_jj nvarchar(max),
    ysxg_yc nvarchar(max),
    zjxy nvarchar(max),
    zjxy_sm nvarchar(max),
    zt int,
    primary key (yhid, pgid)
)
GO

-- InspectionAssessmentModel
create table sj_ycf_ck_hlpg_chpg (
    yhid varchar(50) not null,
    pgid varchar(50) not null,
    bzsm nvarchar(max),
    ckid varchar(50),
    dwid varchar(50),
    el nvarchar(max),
    el_liang nvarchar(max),
    fz nvarchar(max),
    gg int,
    grid varchar(50),
    hdqk nvarchar(max),
    jsqk nvarchar(max),
    last_modified datetime,
    pn nvarchar(max),
    pn_liang decimal(18,4),
    pq nvarchar(max),
    rf_rfzt nvarchar(max),
    rf_rz nvarchar(max),
    skqk nvarchar(max),
    ydcx decimal(18,4),
    zgss nvarchar(max),
    zt int,
    primary key (yhid, pgid)
)
GO

-- sj_ycf_ck_hlpg_nmyc
create table sj_ycf_ck_hlpg_nmyc (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bbtj_qptw bit,
    bbtj_qptw_ggnsj bit,
    bbtj_qptw_gpgz bit,
    bbtj_qptw_gwjt bit,
    bbtj_qptw_hm bit,
    bbtj_qptw_hxsj bit,
    bbtj_qptw_pt bit,
    bbtj_qptw_qt nvarchar(max),
    bbtj_qptw_tzbw bit,
    bbtj_qptw_xlsj bit,
    ckid varchar(50),
    dwid varchar(50),
    jc bit,
    jc_qk nvarchar(max),
    jc_ry nvarchar(max),
    jc_ryid varchar(50),
    jc_sj datetime,
    jc_yy nvarchar(max),
    last_modified datetime,
    sbr nvarchar(max),
    sbrid varchar(50),
    sbsj datetime,
    sh bit,
    sh_yj nvarchar(max),
    shr nvarchar(max),
    shrid varchar(50),
    shsj datetime,
    xztj_ddb bit,
    xztj_dxbsj bit,
    xztj_gl bit,
    xztj_qt nvarchar(max),
    xztj_sz bit,
    xztj_xs bit,
    zt tinyint,
    primary key (yhid, sjid)
)
GO

-- XsepgModel
create table sj_ycf_ck_hlpg_xsepg (
    yhid varchar(50) not null,
    pgid varchar(50) not null,
    etid varchar(50) not null,
    bzsm nvarchar(max),
    dwid varchar(50),
    ekc nvarchar(max),
    fy nvarchar(max),
    fz nvarchar(max),
    hx decimal(18,4),
    hx_qk nvarchar(max),
    jzl nvarchar(max),
    kn nvarchar(max),
    kn_liang decimal(18,4),
    kn_sj datetime,
    ks nvarchar(max),
    last_modified datetime,
    mb decimal(18,4),
    ot nvarchar(max),
    pf nvarchar(max),
    qdjz nvarchar(max),
    qdtl nvarchar(max),
    sz nvarchar(max),
    sz_bw nvarchar(max),
    th nvarchar(max),
    tw decimal(18,4),
    wyfs nvarchar(max),
    xsefs nvarchar(max),
    yz nvarchar(max),
    yz_bw nvarchar(max),
    zt int,
    primary key (yhid, pgid, etid)
)
GO

-- ZkpgModel
create table sj_ycf_ck_hlpg_zkpg (
    yhid varchar(50) not null,
    pgid varchar(50) not null,
    cc int,
    ckid varchar(50),
    dwid varchar(50),
    gkzk nvarchar(max),
    gkzk_dx decimal(18,4),
    grid varchar(50),
    gs nvarchar(max),
    jwfmfs nvarchar(max),
    last_modified datetime,
    mrwy nvarchar(max),
    rffy nvarchar(max),
    tm nvarchar(max),
    tm_pmsj datetime,
    ts int,
    yc int,
    ydfmw nvarchar(max),
    ydfmw_l decimal(18,4),
    ydlx nvarchar(max),
    ysl nvarchar(max),
    ysxz nvarchar(max),
    yz nvarchar(max),
    yz2 tinyint,
    zt int,
    primary key (yhid, pgid)
)
GO

-- PgbBiModel
create table sj_ycf_ck_pgb_bi (
    yhid varchar(50) not null,
    biid varchar(50) not null,
    bi_cy int,
    bi_cyzy int,
    bi_js int,
    bi_kzdb int,
    bi_kzxb int,
    bi_pdxz int,
    bi_pgdj nvarchar(max),
    bi_pgrq datetime,
    bi_pgrq_xc datetime,
    bi_pgys nvarchar(max),
    bi_pgysid varchar(50),
    bi_pgzf int,
    bi_rc int,
    bi_sxlt int,
    bi_xs int,
    bi_xz int,
    bzsm nvarchar(max),
    ckid varchar(50),
    dwid varchar(50),
    grid varchar(50),
    last_modified datetime,
    pgid varchar(50),
    zt int,
    primary key (yhid, biid)
)
GO

-- PgbDdModel
create table sj_ycf_ck_pgb_dd (
    yhid varchar(50) not null,
    ddid varchar(50) not null,
    ckid varchar(50),
    dd_dd int,
    dd_gj int,
    dd_hd int,
    dd_nl int,
    dd_pgdj nvarchar(max),
    dd_pgrq datetime,
    dd_pgrq_xc datetime,
    dd_pgys nvarchar(max),
    dd_pgysid varchar(50),
    dd_pgzf int,
    dd_ph int,
    dd_px int,
    dd_rc int,
    dd_yd int,
    dd_ys int,
    dd_yw int,
    dwid varchar(50),
    grid varchar(50),
    last_modified datetime,
    pgid varchar(50),
    zt int,
    primary key (yhid, ddid)
)
GO

-- sj_ycf_ck_pgb_dg
create table sj_ycf_ck_pgb_dg (
    yhid varchar(50) not null,
    dgid varchar(50) not null,
    ckid varchar(50),
    dg_I int,
    dg_II int,
    dg_III int,
    dg_III_dng int,
    dg_III_tgz int,
    dg_III_wg int,
    dg_III_yqg int,
    dg_II_fqylg int,
    dg_II_sjmg int,
    dg_II_sqelg int,
    dg_II_zlg int,
    dg_I_bdg int,
    dg_I_nsylg int,
    dg_I_qgcg int,
    dg_I_qgqktg int,
    dg_I_tg int,
    dg_I_txg int,
    dg_I_xqylg int,
    dg_pgdj nvarchar(max),
    dg_pgrq datetime,
    dg_pgrq_xc datetime,
    dg_pgys nvarchar(max),
    dg_pgysid varchar(50),
    dg_pgzf int,
    dg_qt int,
    dg_qt_bph int,
    dg_qt_ye int,
    dg_qt_zxbg int,
    dg_yfxg nvarchar(max),
    dg_ys int,
    dg_ys_bq int,
    dg_ys_fz int,
    dwid varchar(50),
    grid varchar(50),
    last_modified datetime,
    pgid varchar(50),
    zt int,
    primary key (yhid, dgid)
)
GO

-- sj_ycf_ck_pgb_tt
create table sj_ycf_ck_pgb_tt (
    yhid varchar(50) not null,
    ttid varchar(50) not null,
    bzsm nvarchar(max),
    ckid varchar(50),
    dwid varchar(50),
    grid varchar(50),
    last_modified datetime,
    pgid varchar(50),
    tt_T0 int,
    tt_T1 int,
    tt_T10 int,
    tt_T2 int,
    tt_T3 int,
    tt_T4 int,
    tt_T5 int,
    tt_T6 int,
    tt_T7 int,
    tt_T8 int,
    tt_T9 int,
    tt_pgdj nvarchar(max),
    tt_pgrq datetime,
    tt_pgrq_xc datetime,
    tt_pgys nvarchar(max),
    tt_pgysid varchar(50),
    tt_pgzf int,
    zt int,
    primary key (yhid, ttid)
)
GO

-- sj_ycf_ck_pgb_vte
create table sj_ycf_ck_pgb_vte (
    yhid varchar(50) not null,
    vteid varchar(50) not null,
    bzsm nvarchar(max),
    ckid varchar(50),
    dwid varchar(50),
    grid varchar(50),
    last_modified datetime,
    pgid varchar(50),
    vte_pgdj nvarchar(max),
    vte_pgrq datetime,
    vte_pgrq_xc datetime,
    vte_pgys nvarchar(max),
    vte_pgysid varchar(50),
    vte_pgzf int,
    vte_w0 int,
    vte_w11 int,
    vte_w110 int,
    vte_w111 int,
    vte_w112 int,
    vte_w113 int,
    vte_w114 int,
    vte_w115 int,
    vte_w116 int,
    vte_w117 int,
    vte_w12 int,
    vte_w13 int,
    vte_w14 int,
    vte_w15 int,
    vte_w16 int,
    vte_w17 int,
    vte_w18 int,
    vte_w19 int,
    vte_w21 int,
    vte_w22 int,
    vte_w23 int,
    vte_w24 int,
    vte_w25 int,
    vte_w26 int,
    vte_w27 int,
    vte_w28 int,
    vte_w31 int,
    vte_w32 int,
    vte_w33 int,
    vte_w34 int,
    vte_w35 int,
    vte_w36 int,
    vte_w37 int,
    vte_w38 int,
    vte_w39 int,
    vte_w51 int,
    vte_w52 int,
    vte_w53 int,
    vte_w54 int,
    vte_w55 int,
    zt int,
    primary key (yhid, vteid)
)
GO

-- sj_ycf_ck_pgb_yc
create table sj_ycf_ck_pgb_yc (
    yhid varchar(50) not null,
    ycid varchar(50) not null,
    ckid varchar(50),
    dwid varchar(50),
    grid varchar(50),
    last_modified datetime,
    pgid varchar(50),
    yc_cs int,
    yc_gj int,
    yc_gyjh nvarchar(max),
    yc_hd int,
    yc_hlcs nvarchar(max),
    yc_kz int,
    yc_mc int,
    yc_nmyc bit,
    yc_nmyc_sjid varchar(50),
    yc_pgdj nvarchar(max),
    yc_pgrq datetime,
    yc_pgrq_xc datetime,
    yc_pgys nvarchar(max),
    yc_pgysid varchar(50),
    yc_pgzf int,
    yc_type nvarchar(max),
    yc_yc_mj nvarchar(max),
    yc_yy int,
    zt int,
    primary key (yhid, ycid)
)
GO

-- AdmissionRecord
create table sj_ycf_ck_rydj (
    yhid varchar(50) not null,
    ckid varchar(50) not null,
    bqdj nvarchar(max),
    brly nvarchar(max),
    bzsm nvarchar(max),
    cwys nvarchar(max),
    cwysid varchar(50),
    cy bit,
    cy_djksid varchar(50),
    cy_djksmc nvarchar(max),
    cy_djys nvarchar(max),
    cy_djysid varchar(50),
    cy_rq datetime,
    cy_yz nvarchar(max),
    cy_zd nvarchar(max),
    daid varchar(50),
    dd_fxpg bit,
    dd_fxpg_dj nvarchar(max),
    dd_fxpg_zf int,
    dg_fxpg bit,
    dg_fxpg_dj nvarchar(max),
    dg_fxpg_zf int,
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    fmdj bit,
    fmrq datetime,
    grid varchar(50),
    hljb nvarchar(max),
    hlpg bit,
    jzkh nvarchar(max),
    last_modified datetime,
    mcyj datetime,
    patientid varchar(50),
    pgid varchar(50),
    process nvarchar(max),
    ry_bch nvarchar(max),
    ry_bcid varchar(50),
    ry_bfh nvarchar(max),
    ry_yc_gw bit,
    ry_zd nvarchar(max),
    ry_zyh nvarchar(max),
    ryfs nvarchar(max),
    ryksid varchar(50),
    ryksmc nvarchar(max),
    ryrq datetime,
    sbsc bit,
    sbsc_hbcab nvarchar(max),
    sbsc_hbeab nvarchar(max),
    sbsc_hbeag nvarchar(max),
    sbsc_hbsab nvarchar(max),
    sbsc_hbsag nvarchar(max),
    sbsc_hiv_jg nvarchar(max),
    sbsc_hiv_yxqz bit,
    sbsc_scdwid varchar(50),
    sbsc_scdwmc nvarchar(max),
    sbsc_scrq datetime,
    sbsc_scsd nvarchar(max),
    sbsc_tp_jg nvarchar(max),
    sbsc_tp_yxqz bit,
    sbsc_yg_yxqz bit,
    sbsc_yz nvarchar(max),
    sbsc_yz2 int,
    tgcl_sc decimal(18,4),
    tgcl_tw decimal(18,4),
    tgcl_tz decimal(18,4),
    tgcl_xl decimal(18,4),
    tgcl_xy1 decimal(18,4),
    tgcl_xy2 decimal(18,4),
    tt_fxpg bit,
    tt_fxpg_dj nvarchar(max),
    tt_fxpg_zf int,
    vte_fxpg bit,
    vte_fxpg_dj nvarchar(max),
    vte_fxpg_zf int,
    yc_fxpg bit,
    yc_fxpg_dj nvarchar(max),
    yc_fxpg_zf int,
    zdid varchar(50),
    zl_fxpg bit,
    zl_fxpg_dj nvarchar(max),
    zl_fxpg_zf int,
    zlxg nvarchar(max),
    zrhs nvarchar(max),
    zrhsid varchar(50),
    zt int,
    primary key (yhid, ckid)
)
GO

-- sj_ycf_ck_ssfxpgb
create table sj_ycf_ck_ssfxpgb (
    yhid varchar(50) not null,
    pgid varchar(50) not null,
    ckid varchar(50),
    dwid varchar(50),
    jzss bit,
    jzys nvarchar(max),
    jzysid varchar(50),
    jzysqmrq datetime,
    last_modified datetime,
    mzfj nvarchar(max),
    mzpf tinyint,
    mzys nvarchar(max),
    mzysid varchar(50),
    mzysqmrq datetime,
    qkyhqk nvarchar(max),
    qkyhqk_qt nvarchar(max),
    shnnisfj tinyint,
    sqnnisfj tinyint,
    sslb nvarchar(max),
    ssmc nvarchar(max),
    ssqkqjcd nvarchar(max),
    ssqkqjcdpf tinyint,
    sssjsj nvarchar(max),
    sssjsjpf tinyint,
    ssyjcxsj nvarchar(max),
    ssyjcxsjpf tinyint,
    ssys nvarchar(max),
    ssysid varchar(50),
    ssysqmrq datetime,
    xhhs nvarchar(max),
    xhhsid varchar(50),
    xhhsqmrq datetime,
    zt int,
    primary key (yhid, pgid)
)
GO

-- sj_ycf_ck_sshcd
create table sj_ycf_ck_sshcd (
    yhid varchar(50) not null,
    hcid varchar(50) not null,
    ckid varchar(50),
    dwid varchar(50),
    last_modified datetime,
    mz_ys_id varchar(50),
    mz_ys_xm nvarchar(max),
    mzfs nvarchar(max),
    process nvarchar(max),
    ss_ys_id varchar(50),
    ss_ys_xm nvarchar(max),
    ssfs nvarchar(max),
    ssrq datetime,
    xh_hs_id varchar(50),
    xh_hs_xm nvarchar(max),
    zt int,
    primary key (yhid, hcid)
)
GO

-- sj_ycf_ck_sshcd_mz
create table sj_ycf_ck_sshcd_mz (
    yhid varchar(50) not null,
    mzid varchar(50) not null,
    dwid varchar(50),
    hcid varchar(50),
    last_modified datetime,
    mz_brxx_qr nvarchar(max),
    mz_gms_qr nvarchar(max),
    mz_jmtd_qr nvarchar(max),
    mz_jt_qr nvarchar(max),
    mz_kjps_qr nvarchar(max),
    mz_knqd_qr nvarchar(max),
    mz_knqd_sb_zb nvarchar(max),
    mz_mzfs_qr nvarchar(max),
    mz_mzsb_qr nvarchar(max),
    mz_mzys_qr bit,
    mz_mzzq_qr nvarchar(max),
    mz_pfwz_qr nvarchar(max),
    mz_qt nvarchar(max),
    mz_sqbx_qr nvarchar(max),
    mz_ssbw_qr nvarchar(max),
    mz_ssfs_qr nvarchar(max),
    mz_ssys_qr bit,
    mz_sszq_qr nvarchar(max),
    mz_sxty_qr nvarchar(max),
    mz_sypf_qr nvarchar(max),
    mz_tnzr_qr nvarchar(max),
    mz_wxfx_qr nvarchar(max),
    mz_wxfx_sb_zb nvarchar(max),
    mz_xhhs_qr bit,
    mz_yqsb_qr nvarchar(max),
    mz_yxzl_qr nvarchar(max),
    zt int,
    primary key (yhid, mzid)
)
GO

-- sj_ycf_ck_sshcd_sh
create table sj_ycf_ck_sshcd_sh (
    yhid varchar(50) not null,
    shid varchar(50) not null,
    dwid varchar(50),
    hcid varchar(50),
    last_modified datetime,
    sh_brxx_qr nvarchar(max),
    sh_glqk nvarchar(max),
    sh_hzqx nvarchar(max),
    sh_mzys_qr bit,
    sh_pfwz_qr nvarchar(max),
    sh_ssbb_qr nvarchar(max),
    sh_ssfs_qr nvarchar(max),
    sh_ssys_qr bit,
    sh_ssyw_qr nvarchar(max),
    sh_sxyy_qr nvarchar(max),
    sh_xhhs_qr bit,
    zt int,
    primary key (yhid, shid)
)
GO

-- sj_ycf_ck_sshcd_sq
create table sj_ycf_ck_sshcd_sq (
    yhid varchar(50) not null,
    sqid varchar(50) not null,
    dwid varchar(50),
    hcid varchar(50),
    last_modified datetime,
    sq_brxx_qr nvarchar(max),
    sq_fxyj_hscs nvarchar(max),
    sq_fxyj_mzcs nvarchar(max),
    sq_fxyj_sscs nvarchar(max),
    sq_mzys_qr bit,
    sq_qt nvarchar(max),
    sq_ssbw_qr nvarchar(max),
    sq_ssfs_qr nvarchar(max),
    sq_ssys_qr bit,
    sq_xhhs_qr bit,
    sq_yxzl_qr nvarchar(max),
    zt int,
    primary key (yhid, sqid)
)
GO

-- NewbornRecord
create table sj_ycf_ck_xsedj (
    yhid varchar(50) not null,
    etid varchar(50) not null,
    aspf_1 nvarchar(max),
    aspf_10 nvarchar(max),
    aspf_5 nvarchar(max),
    aspf_zf nvarchar(max),
    csjj nvarchar(max),
    csqx bit,
    cssj datetime,
    csyz nvarchar(max),
    cszm_bh nvarchar(max),
    kjm nvarchar(max),
    last_modified datetime,
    qxys nvarchar(max),
    sc nvarchar(max),
    tc nvarchar(max),
    tw nvarchar(max),
    tz decimal(18,4),
    xb nvarchar(max),
    xm nvarchar(max),
    xsesw bit,
    xsezx bit,
    ygmyqdb nvarchar(max),
    zt int,
    zz nvarchar(max),
    primary key (yhid, etid)
)
GO

-- NewbornAssessment
create table sj_ycf_ck_xsedj_aspf (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    primary key (yhid, sjid)
)
GO

-- sj_ycf_ck_xsedj_jbqk
create table sj_ycf_ck_xsedj_jbqk (
    yhid varchar(50) not null,
    etid varchar(50) not null,
    primary key (yhid, etid)
)
GO

-- DoctorDiagnosis
create table sj_ycf_ck_yszd (
    yhid varchar(50) not null,
    zdid varchar(50) not null,
    bqdj nvarchar(max),
    bqzd nvarchar(max),
    bs nvarchar(max),
    ckid varchar(50),
    dwid varchar(50),
    grid varchar(50),
    hljh bit,
    hljh_dybid varchar(50),
    last_modified datetime,
    yz bit,
    yz_zx bit,
    zdrq datetime,
    zdys nvarchar(max),
    zdysid varchar(50),
    zs nvarchar(max),
    zt int,
    primary key (yhid, zdid)
)
GO

-- PrenatalCheckup
create table sj_ycf_cqjc (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bjzd nvarchar(max),
    ckjc_ydcx nvarchar(max),
    ckjc_ydyy nvarchar(max),
    dwid varchar(50),
    free bit,
    ghid varchar(50),
    jccs tinyint,
    jcrq datetime,
    last_modified datetime,
    mzh nvarchar(max),
    patientid varchar(50),
    sz bit,
    tgjc_clid varchar(50),
    ycfid varchar(50),
    yszd nvarchar(max),
    yyrq datetime,
    yyrq_sjd nvarchar(max),
    yyrq_xqi tinyint,
    yz nvarchar(max),
    yz2 tinyint,
    zdksid varchar(50),
    zdksmc nvarchar(max),
    zdrq datetime,
    zdys nvarchar(max),
    zdysid varchar(50),
    zdyy nvarchar(max),
    zdyyid varchar(50),
    zjzz_ex nvarchar(max),
    zjzz_fr nvarchar(max),
    zjzz_ft nvarchar(max),
    zjzz_hxkn nvarchar(max),
    zjzz_ot nvarchar(max),
    zjzz_pfsy nvarchar(max),
    zjzz_td nvarchar(max),
    zjzz_ty nvarchar(max),
    zjzz_xj nvarchar(max),
    zjzz_yh nvarchar(max),
    zs nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- ExamSpecialItem
create table sj_ycf_cqjc_teqk (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    jlys nvarchar(max),
    jlysid varchar(50),
    last_modified datetime,
    td nvarchar(max),
    tejbtmd decimal(18,4),
    tfw nvarchar(max),
    tj nvarchar(max),
    tx nvarchar(max),
    xj nvarchar(max),
    xl nvarchar(max),
    ycfid varchar(50),
    zt int,
    primary key (yhid, sjid)
)
GO

-- PrenatalMeasurement
create table sj_ycf_cscz (
    yhid varchar(50) not null,
    csid varchar(50) not null,
    bgrq datetime,
    cqzd_yy nvarchar(max),
    cqzd_zdfs nvarchar(max),
    cysj datetime,
    cyyz nvarchar(max),
    cyyz2 tinyint,
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    fxjs nvarchar(max),
    fxl_13_h nvarchar(max),
    fxl_13_jg nvarchar(max),
    fxl_13_l nvarchar(max),
    fxl_13_v nvarchar(max),
    fxl_18_h nvarchar(max),
    fxl_18_jg nvarchar(max),
    fxl_18_l nvarchar(max),
    fxl_18_v nvarchar(max),
    fxl_21_h nvarchar(max),
    fxl_21_jg nvarchar(max),
    fxl_21_l nvarchar(max),
    fxl_21_v nvarchar(max),
    fxl_nlz_h nvarchar(max),
    fxl_nlz_jg nvarchar(max),
    fxl_nlz_l nvarchar(max),
    fxl_nlz_v nvarchar(max),
    fxl_ntd_h nvarchar(max),
    fxl_ntd_jg nvarchar(max),
    fxl_ntd_l nvarchar(max),
    fxl_ntd_v nvarchar(max),
    jcry nvarchar(max),
    jcryid varchar(50),
    jcyy nvarchar(max),
    jcyyid varchar(50),
    jzid varchar(50),
    last_modified datetime,
    lcjy nvarchar(max),
    rsthx nvarchar(max),
    rstzs nvarchar(max),
    scbh nvarchar(max),
    scjg nvarchar(max),
    scrq datetime,
    scsd nvarchar(max),
    scxm nvarchar(max),
    shry nvarchar(max),
    shryid varchar(50),
    xbs nvarchar(max),
    xdlx nvarchar(max),
    xz nvarchar(max),
    ybbh nvarchar(max),
    ybzt nvarchar(max),
    ycfid varchar(50),
    yyrq datetime,
    yyrq_sd nvarchar(max),
    yyrq_xqi tinyint,
    zdlb nvarchar(max),
    zt int,
    primary key (yhid, csid)
)
GO

-- HighRiskMaternity
create table sj_ycf_gwycf (
    yhid varchar(50) not null,
    gwycfid varchar(50) not null,
    bh nvarchar(max),
    dwid varchar(50),
    gldwid varchar(50),
    gldwmc nvarchar(max),
    glyd nvarchar(max),
    gwja bit,
    gwjadw nvarchar(max),
    gwjadwid varchar(50),
    gwjarq datetime,
    gwjasm nvarchar(max),
    gwjays nvarchar(max),
    gwjaysid varchar(50),
    gwjayy nvarchar(max),
    gwjb nvarchar(max),
    gwjdrq datetime,
    gwjdys nvarchar(max),
    gwjdysid varchar(50),
    gwjdyy nvarchar(max),
    gwjdyyid varchar(50),
    gwjdyz nvarchar(max),
    gwqz int,
    gwzg bit,
    gwzgdw nvarchar(max),
    gwzgdwid varchar(50),
    gwzgrq datetime,
    gwzgys nvarchar(max),
    gwzgysid varchar(50),
    gwzgyy nvarchar(max),
    last_modified datetime,
    topcolor nvarchar(max),
    ycfid varchar(50),
    yzdw nvarchar(max),
    zt int,
    primary key (yhid, gwycfid)
)
GO

-- sj_ycf_gwycf_gltz
create table sj_ycf_gwycf_gltz (
    yhid varchar(50) not null,
    tzid varchar(50) not null,
    dwid varchar(50),
    gl_cun bit,
    gl_cun_qr bit,
    gl_cun_qr_dwid varchar(50),
    gl_cun_qr_qrr nvarchar(max),
    gl_cun_qr_qrrid varchar(50),
    gl_cun_qr_sj datetime,
    gl_shi bit,
    gl_shi_qr bit,
    gl_shi_qr_dwid varchar(50),
    gl_shi_qr_qrr nvarchar(max),
    gl_shi_qr_qrrid varchar(50),
    gl_shi_qr_sj datetime,
    gl_xian bit,
    gl_xian_qr bit,
    gl_xian_qr_dwid varchar(50),
    gl_xian_qr_qrr nvarchar(max),
    gl_xian_qr_qrrid varchar(50),
    gl_xian_qr_sj datetime,
    gl_xiang bit,
    gl_xiang_qr bit,
    gl_xiang_qr_dwid varchar(50),
    gl_xiang_qr_qrr nvarchar(max),
    gl_xiang_qr_qrrid varchar(50),
    gl_xiang_qr_sj datetime,
    gl_zz bit,
    gl_zz_dwid varchar(50),
    gl_zz_sj datetime,
    gl_zz_yy nvarchar(max),
    gl_zz_zzr nvarchar(max),
    gl_zz_zzrid varchar(50),
    gwycfid varchar(50),
    last_modified datetime,
    sfdj bit,
    tjbb bit,
    ycfid varchar(50),
    zt int,
    primary key (yhid, tzid)
)
GO

-- sj_ycf_gwycf_gltz_zd
create table sj_ycf_gwycf_gltz_zd (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dwid varchar(50),
    gwycfid varchar(50),
    last_modified datetime,
    sq_fc_dwid varchar(50),
    sq_fc_dwmc nvarchar(max),
    sq_fc_rq datetime,
    sq_fc_ys nvarchar(max),
    sq_fc_ysid varchar(50),
    sq_fc_yy nvarchar(max),
    sq_js bit,
    sq_js_dwid varchar(50),
    sq_js_dwmc nvarchar(max),
    sq_js_rq datetime,
    sq_js_sm nvarchar(max),
    sq_js_ys nvarchar(max),
    sqlx nvarchar(max),
    tzid varchar(50),
    ycfid varchar(50),
    yd bit,
    zt int,
    primary key (yhid, sjid)
)
GO

-- RiskFactor
create table sj_ycf_gwycf_gwys (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dwid varchar(50),
    fxrq datetime,
    fxsj nvarchar(max),
    fxyz nvarchar(max),
    fxyz2 int,
    fxyzdw nvarchar(max),
    gwlb nvarchar(max),
    gwycfid varchar(50),
    gwycfysid varchar(50),
    gwys nvarchar(max),
    gwzg nvarchar(max),
    last_modified datetime,
    pf decimal(18,4),
    qzys_qzjg nvarchar(max),
    qzys_qzys nvarchar(max),
    qzys_qzyy nvarchar(max),
    qzyx bit,
    qzyx_sj datetime,
    ysdm nvarchar(max),
    ysid varchar(50),
    zdys nvarchar(max),
    zdysid varchar(50),
    zdyyid varchar(50),
    zdyymc nvarchar(max),
    zg bit,
    zg_sd nvarchar(max),
    zgsj datetime,
    zgsm nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- ReferralRecord2
create table sj_ycf_gwycf_gwzz (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dwid varchar(50),
    gwycfid varchar(50),
    gwys nvarchar(max),
    jz bit,
    jz_cl nvarchar(max),
    jz_zd nvarchar(max),
    jzrq datetime,
    jztbrq datetime,
    jzys nvarchar(max),
    jzys_lxdh nvarchar(max),
    jzysid varchar(50),
    kszz bit,
    last_modified datetime,
    ycfid varchar(50),
    zcdwid varchar(50),
    zcdwmc nvarchar(max),
    zcksid varchar(50),
    zcksmc nvarchar(max),
    zcrq datetime,
    zctbrq datetime,
    zcys nvarchar(max),
    zcys_lxdh nvarchar(max),
    zcysid varchar(50),
    zrdwid varchar(50),
    zrdwmc nvarchar(max),
    zrksid varchar(50),
    zrksmc nvarchar(max),
    zt int,
    zz bit,
    zzsj datetime,
    zzsm nvarchar(max),
    zzsuc bit,
    zzys nvarchar(max),
    zzysid varchar(50),
    zzyy nvarchar(max),
    primary key (yhid, sjid)
)
GO

-- FollowUpVisit
create table sj_ycf_gwycf_sfb (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    gwycfid varchar(50),
    sffs nvarchar(max),
    sfrq datetime,
    sfsm nvarchar(max),
    sfyy nvarchar(max),
    sfyyid varchar(50),
    yz nvarchar(max),
    primary key (yhid, sjid)
)
GO

-- BasicConditionRecord
create table sj_ycf_jbqk (
    yhid varchar(50) not null,
    ycfid varchar(50) not null,
    ar_aboxx nvarchar(max),
    ar_cqbzj bit,
    ar_csrq datetime,
    ar_gj nvarchar(max),
    ar_gz nvarchar(max),
    ar_gzdw nvarchar(max),
    ar_hk_arrdqid varchar(50),
    ar_hk_dqfhmc nvarchar(max),
    ar_hk_dqid varchar(50),
    ar_hk_mx nvarchar(max),
    ar_lxdh nvarchar(max),
    ar_mz nvarchar(max),
    ar_nl int,
    ar_rhxx nvarchar(max),
    ar_sfzh nvarchar(max),
    ar_sfzlx nvarchar(max),
    ar_stqk nvarchar(max),
    ar_whcd nvarchar(max),
    ar_xm nvarchar(max),
    ar_xy nvarchar(max),
    ar_yj nvarchar(max),
    ar_zy nvarchar(max),
    bbh datetime,
    bs_jdqyc nvarchar(max),
    bs_rsbfz nvarchar(max),
    bs_rshbz nvarchar(max),
    bs_yqbj nvarchar(max),
    bs_yqfy nvarchar(max),
    ckjc_nt_crl nvarchar(max),
    ckjc_nt_dyb nvarchar(max),
    ckjc_nt_dybid varchar(50),
    ckjc_nt_nt nvarchar(max),
    ckjc_nt_sdj nvarchar(max),
    ckjc_nt_sj datetime,
    ckjc_nt_yz nvarchar(max),
    ckjc_nt_yz2 int,
    ckjc_ts int,
    ckmzjkjy bit,
    cqscgzs bit,
    dwid varchar(50),
    gpcl_ckhj decimal(18,4),
    gpcl_dcnj decimal(18,4),
    gpcl_dcwj decimal(18,4),
    gpcl_gpjx nvarchar(max),
    gpcl_gpqx nvarchar(max),
    gpcl_hszj decimal(18,4),
    gpcl_qiajijj decimal(18,4),
    gpcl_qjjj decimal(18,4),
    gpcl_sj datetime,
    gpcl_ys nvarchar(max),
    gpcl_ysid varchar(50),
    hivgzs bit,
    ja_djczyid varchar(50),
    ja_djczyxm nvarchar(max),
    ja_djdwid varchar(50),
    ja_djdwmc nvarchar(max),
    ja_sm nvarchar(max),
    ja_yy nvarchar(max),
    last_modified datetime,
    lxr nvarchar(max),
    lxr_gx nvarchar(max),
    lxr_lxdh nvarchar(max),
    mzjksc bit,
    srqk nvarchar(max),
    sw_yz nvarchar(max),
    sw_yz2 tinyint,
    tgjc_bmi decimal(18,4),
    tgjc_mbtz decimal(18,4),
    tgjc_sc decimal(18,4),
    tgjc_yqtz decimal(18,4),
    ycs_qt nvarchar(max),
    ycs_xsesw tinyint,
    ysfy_gl nvarchar(max),
    ysfy_kssj nvarchar(max),
    ysww decimal(18,4),
    zcrc_djczyxm nvarchar(max),
    zt int,
    zzrc_dd nvarchar(max),
    zzrc_ddfl nvarchar(max),
    zzrc_djczyid varchar(50),
    zzrc_djdwid varchar(50),
    zzrc_djdwmc nvarchar(max),
    zzrc_fs nvarchar(max),
    zzrc_yy nvarchar(max),
    zzrc_yz nvarchar(max),
    zzrc_yz2 tinyint,
    primary key (yhid, ycfid)
)
GO

-- sj_ycf_jbqk_extend
create table sj_ycf_jbqk_extend (
    yhid varchar(50) not null,
    ycfid varchar(50) not null,
    ar_grid varchar(50),
    bz nvarchar(max),
    last_modified datetime,
    sbsc bit,
    sbsc_hbcab nvarchar(max),
    sbsc_hbeab nvarchar(max),
    sbsc_hbeag nvarchar(max),
    sbsc_hbsab nvarchar(max),
    sbsc_hbsag nvarchar(max),
    sbsc_hiv_jg nvarchar(max),
    sbsc_hiv_yxqz bit,
    sbsc_scdwid varchar(50),
    sbsc_scdwmc nvarchar(max),
    sbsc_scrq datetime,
    sbsc_tp_jg nvarchar(max),
    sbsc_tp_yxqz bit,
    sbsc_yg_yxqz bit,
    zt int,
    primary key (yhid, ycfid)
)
GO

-- MaternityBasicRecord
create table sj_ycf_jbzl (
    yhid varchar(50) not null,
    ycfid varchar(50) not null,
    bjscbh nvarchar(max),
    bsxw bit,
    bz nvarchar(max),
    cc int,
    chxydz_arrdqid varchar(50),
    chxydz_dqfhmc nvarchar(max),
    chxydz_dqid varchar(50),
    chxydz_fsyyid varchar(50),
    chxydz_fsyymc nvarchar(max),
    chxydz_mx nvarchar(max),
    ckdj bit,
    ckdj_fmrq datetime,
    csrq datetime,
    cxfl nvarchar(max),
    czfl nvarchar(max),
    djny_n nvarchar(max),
    djny_y nvarchar(max),
    dqfl nvarchar(max),
    dwid varchar(50),
    gj nvarchar(max),
    gpcl bit,
    grid varchar(50),
    gsd_arrdqid varchar(50),
    gsd_dqfhmc nvarchar(max),
    gsd_dqid varchar(50),
    gsdwid varchar(50),
    gsdwmc nvarchar(max),
    gwycf bit,
    gz nvarchar(max),
    gzdw nvarchar(max),
    hjfl nvarchar(max),
    hkdz_arrdqid varchar(50),
    hkdz_dqfhmc nvarchar(max),
    hkdz_dqid varchar(50),
    hkdz_mx nvarchar(max),
    hkfl nvarchar(max),
    hkfl_yf tinyint,
    hl float,
    hyzk nvarchar(max),
    ja bit,
    ja_sj datetime,
    jd bit,
    jdrq datetime,
    jdys nvarchar(max),
    jdysid varchar(50),
    jdyy nvarchar(max),
    jdyyid varchar(50),
    jdyz nvarchar(max),
    jdyz2 int,
    jtzz_arrdqid varchar(50),
    jtzz_dqfhmc nvarchar(max),
    jtzz_dqid varchar(50),
    jtzz_mx nvarchar(max),
    kh nvarchar(max),
    kxxid varchar(50),
    last_modified datetime,
    lxdh nvarchar(max),
    mcyj datetime,
    mz nvarchar(max),
    nl int,
    rsfs nvarchar(max),
    sbsc bit,
    sbsc_hbcab nvarchar(max),
    sbsc_hbeab nvarchar(max),
    sbsc_hbeag nvarchar(max),
    sbsc_hbsab nvarchar(max),
    sbsc_hbsag nvarchar(max),
    sbsc_hiv_jg nvarchar(max),
    sbsc_hiv_yxqz bit,
    sbsc_scdwid varchar(50),
    sbsc_scdwmc nvarchar(max),
    sbsc_scrq datetime,
    sbsc_scsd nvarchar(max),
    sbsc_tp_jg nvarchar(max),
    sbsc_tp_yxqz bit,
    sbsc_yg_yxqz bit,
    sbsc_yz nvarchar(max),
    sbsc_yz2 int,
    sfz_hm nvarchar(max),
    sfz_lx nvarchar(max),
    whcd nvarchar(max),
    xm nvarchar(max),
    yc int,
    ycfbh nvarchar(max),
    ycfsw bit,
    ycfsw_sj datetime,
    ycq datetime,
    zt int,
    zy nvarchar(max),
    zz bit,
    zzrc bit,
    zzrc_sj datetime,
    primary key (yhid, ycfid)
)
GO

-- PrenatalVisitRecord
create table sj_ycf_sfb (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    bzsm nvarchar(max),
    dwid varchar(50),
    dyb nvarchar(max),
    dybid varchar(50),
    last_modified datetime,
    sffs nvarchar(max),
    sfrq datetime,
    sfsm nvarchar(max),
    sfys nvarchar(max),
    sfysid varchar(50),
    sfyy nvarchar(max),
    sfyyid varchar(50),
    ycfid varchar(50),
    yz nvarchar(max),
    yz2 int,
    zt int,
    primary key (yhid, sjid)
)
GO

-- BodyConditionRecord
create table sj_ycf_stqk (
    yhid varchar(50) not null,
    ycfid varchar(50) not null,
    ckjc_fj nvarchar(max),
    ckjc_gj nvarchar(max),
    ckjc_gt nvarchar(max),
    ckjc_tct nvarchar(max),
    ckjc_wy nvarchar(max),
    ckjc_yd nvarchar(max),
    dwid varchar(50),
    last_modified datetime,
    tgjc_fei nvarchar(max),
    tgjc_fyzk nvarchar(max),
    tgjc_fz nvarchar(max),
    tgjc_gan nvarchar(max),
    tgjc_gmhr nvarchar(max),
    tgjc_hx nvarchar(max),
    tgjc_jz nvarchar(max),
    tgjc_jzx nvarchar(max),
    tgjc_kq nvarchar(max),
    tgjc_pf nvarchar(max),
    tgjc_pi nvarchar(max),
    tgjc_rf nvarchar(max),
    tgjc_rt nvarchar(max),
    tgjc_sz nvarchar(max),
    tgjc_xin nvarchar(max),
    tgjc_xk nvarchar(max),
    tgjc_yan nvarchar(max),
    tgjc_yyzk nvarchar(max),
    ybqk_bd nvarchar(max),
    ybqk_bdgr nvarchar(max),
    ybqk_bdgr_sj int,
    ybqk_ex nvarchar(max),
    ybqk_ot nvarchar(max),
    ybqk_tt nvarchar(max),
    ybqk_ty nvarchar(max),
    ybqk_xji nvarchar(max),
    ybqk_xlei nvarchar(max),
    ybqk_ydcx nvarchar(max),
    ybqk_zyfy nvarchar(max),
    ybqk_zyfy_sj int,
    zt int,
    primary key (yhid, ycfid)
)
GO

-- sj_ycf_swbgk
create table sj_ycf_swbgk (
    yhid varchar(50) not null,
    ycfid varchar(50) not null,
    bh nvarchar(max),
    dwid varchar(50),
    jd bit,
    last_modified datetime,
    sw_djdqfhmc nvarchar(max),
    sw_djdqid varchar(50),
    sw_djrq datetime,
    sw_djys nvarchar(max),
    sw_djysid varchar(50),
    sw_djyy nvarchar(max),
    sw_dyyyid varchar(50),
    sw_fm bit,
    sw_fm_jsy nvarchar(max),
    sw_fm_xfjs bit,
    sw_fmdd nvarchar(max),
    sw_fmfs nvarchar(max),
    sw_fmsj datetime,
    sw_jbzd_a nvarchar(max),
    sw_jbzd_b nvarchar(max),
    sw_jbzd_c nvarchar(max),
    sw_jbzd_d nvarchar(max),
    sw_sj datetime,
    sw_swdd nvarchar(max),
    sw_swzdyj nvarchar(max),
    sw_syfl_dm nvarchar(max),
    sw_syfl_mc nvarchar(max),
    zt int,
    primary key (yhid, ycfid)
)
GO

-- FetalMonitorEntity
create table sj_ycf_tejh (
    yhid varchar(50) not null,
    tjid varchar(50) not null,
    cst bit,
    dataType nvarchar(max),
    dwid varchar(50),
    jssj datetime,
    kssj datetime,
    last_modified datetime,
    nst bit,
    nst_jxl int,
    nst_lx nvarchar(max),
    nst_pf int,
    nst_td_bpm int,
    nst_td_cs int,
    nst_td_up int,
    nst_zf int,
    ycfid varchar(50),
    zt int,
    primary key (yhid, tjid)
)
GO

-- FetalMonitorRecord
create table sj_ycf_tejh_mx (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    afm int,
    afm_state nvarchar(max),
    afm_state_most int,
    afm_state_value int,
    dwid varchar(50),
    fhr1 int,
    fhr1_state nvarchar(max),
    fhr1_state_most int,
    fhr1_state_value int,
    fhr2 int,
    fhr2_state nvarchar(max),
    fhr2_state_most int,
    fhr2_state_value int,
    hasAfm bit,
    hasValue bit,
    jlsj datetime,
    last_modified datetime,
    tjid varchar(50),
    toco int,
    toco_state nvarchar(max),
    toco_state_most int,
    toco_state_value int,
    voiceValue nvarchar(max),
    zt int,
    primary key (yhid, sjid)
)
GO

-- PhysicalExamRecord
create table sj_ycf_tgcl (
    yhid varchar(50) not null,
    clid varchar(50) not null,
    clrq datetime,
    clys nvarchar(max),
    clysid varchar(50),
    clyy nvarchar(max),
    clyyid varchar(50),
    datatype nvarchar(max),
    ghid varchar(50),
    last_modified datetime,
    tgjc_bmi decimal(18,4),
    tgjc_fw decimal(18,4),
    tgjc_fz nvarchar(max),
    tgjc_fz_sm nvarchar(max),
    tgjc_gg decimal(18,4),
    tgjc_mbtz decimal(18,4),
    tgjc_sc decimal(18,4),
    tgjc_td nvarchar(max),
    tgjc_tw decimal(18,4),
    tgjc_tx nvarchar(max),
    tgjc_tz decimal(18,4),
    tgjc_tzzz decimal(18,4),
    tgjc_xl int,
    tgjc_xy1 decimal(18,4),
    tgjc_xy2 decimal(18,4),
    ycfid varchar(50),
    zt tinyint,
    primary key (yhid, clid)
)
GO

-- sj_ylfn_jbzl
create table sj_ylfn_jbzl (
    yhid varchar(50) not null,
    grid varchar(50) not null,
    daid varchar(50),
    dqnl int,
    dwid varchar(50),
    gldwid varchar(50),
    gldwmc nvarchar(max),
    glr nvarchar(max),
    glrid varchar(50),
    glrq datetime,
    ja bit,
    last_modified datetime,
    lxdh nvarchar(max),
    stateinfo nvarchar(max),
    zt int,
    primary key (yhid, grid)
)
GO
