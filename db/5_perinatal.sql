-- 围产保健工作台、孕产妇死亡报告卡: 视图、过程, 及其与统计分析(db/5_stats.sql)共用的起始数据
-- 档案分配台: 待分配管理单位的档案(在管且无管理单位)
create view vw_ycf_wcbj_jd_dgl as
select jbzl.* from sj_ycf_jbzl jbzl
where jbzl.zt = 0 and jbzl.ja = 0 and isnull(jbzl.gsdwid, '') = ''
GO
-- 档案分配台: 已分娩而尚无产后访视单位的档案
create view vw_ycf_wcbj_ch_dgl as
select jbzl.* from sj_ycf_jbzl jbzl
where jbzl.zt = 0 and jbzl.ja = 0 and jbzl.ckdj = 1 and isnull(jbzl.chxydz_fsyyid, '') = ''
GO
-- 档案分配台: 未结案而尚无管理单位的高危专案, 连同孕产妇档案
create view vw_ycf_wcbj_gw_dgl as
select gwycf.*, jbzl.xm, jbzl.sfz_hm, jbzl.lxdh, jbzl.ycq, jbzl.hkdz_dqid, jbzl.jtzz_dqid, jbzl.gsd_dqid
from sj_ycf_gwycf gwycf
inner join sj_ycf_jbzl jbzl on jbzl.ycfid = gwycf.ycfid and jbzl.yhid = gwycf.yhid
where gwycf.zt = 0 and gwycf.gwja = 0 and jbzl.zt = 0 and isnull(gwycf.gldwid, '') = ''
GO
-- 档案分配台: 转档记录, 连同所转档案(高危专案取其孕产妇档案)的孕产妇
create view vw_ycf_wcbj_zd_dgl as
select zdjl.*, jbzl.xm, jbzl.sfz_hm, jbzl.lxdh, jbzl.hkdz_dqid, jbzl.jtzz_dqid, jbzl.gsd_dqid
from sj_fybj_zdjl zdjl
left join sj_ycf_jbzl jbzl on jbzl.yhid = zdjl.yhid and jbzl.ycfid = case when zdjl.dyb = 'sj_ycf_gwycf'
    then (select gwycf.ycfid from sj_ycf_gwycf gwycf where gwycf.gwycfid = zdjl.dybid and gwycf.yhid = zdjl.yhid) else zdjl.dybid end
where zdjl.zt = 0
GO
-- 孕产妇死亡报告卡, 连同孕产妇(按档案, 未建档的按入院登记 ckid)的姓名、身份证号
create view vw_ycf_swbgk as
select swbgk.*, grxx.xm, grxx.sfz_hm, grxx.csrq, jbzl.lxdh, jbzl.hkdz_dqfhmc, jbzl.jtzz_dqfhmc
from sj_ycf_swbgk swbgk
left join sj_ycf_jbzl jbzl on jbzl.ycfid = swbgk.ycfid and jbzl.yhid = swbgk.yhid
left join sj_ycf_ck_rydj rydj on rydj.ckid = swbgk.ycfid and rydj.yhid = swbgk.yhid
left join sj_fybj_grxx grxx on grxx.grid = isnull(jbzl.grid, rydj.grid) and grxx.yhid = swbgk.yhid
where swbgk.zt = 0
GO
-- 围产保健中心(地区): 同 proc_ycf_mzzx, 单位为地区@dqid(编码前缀)的各单位
create procedure proc_ycf_wcbjzx @type varchar(50), @dqid varchar(50), @rq1 varchar(20), @rq2 varchar(20), @ryid varchar(50) as
if @type = 'datatatol'
begin
    select
        (select count(*) from sj_ycf_jbzl where zt = 0 and jdyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or jdrq >= @rq1) and (@rq2 = '' or jdrq < @rq2)) as yy_zs,
        (select count(*) from sj_ycf_jbzl where zt = 0 and gwycf = 1 and jdyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or jdrq >= @rq1) and (@rq2 = '' or jdrq < @rq2)) as yy_zs_gw,
        (select count(*) from sj_ycf_gwycf_sfb where zt = 0 and sfyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or sfrq >= @rq1) and (@rq2 = '' or sfrq < @rq2)) as yy_gwsf,
        (select count(*) from sj_ycf_cqjc where zt = 0 and zdyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or jcrq >= @rq1) and (@rq2 = '' or jcrq < @rq2)) as yy_cqjc,
        (select count(*) from sj_ycf_ck_fmdj where zt = 0 and jsyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or fmsj >= @rq1) and (@rq2 = '' or fmsj < @rq2)) as fm_zs,
        (select count(*) from sj_ycf_ck_fmdj fmdj inner join sj_ycf_jbzl jbzl on jbzl.ycfid = (select daid from sj_ycf_ck_rydj where ckid = fmdj.ckid and yhid = fmdj.yhid) and jbzl.yhid = fmdj.yhid
            where fmdj.zt = 0 and jbzl.gwycf = 1 and fmdj.jsyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or fmdj.fmsj >= @rq1) and (@rq2 = '' or fmdj.fmsj < @rq2)) as fm_zs_gw,
        (select count(*) from sj_ycf_chfs_cffs where zt = 0 and ch42 = 1 and fsyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or sfrq >= @rq1) and (@rq2 = '' or sfrq < @rq2)) as jc42_zs,
        (select count(*) from sj_ycf_chfs_cffs cffs inner join sj_ycf_jbzl jbzl on cffs.ycfid = jbzl.ycfid and cffs.yhid = jbzl.yhid
            where cffs.zt = 0 and cffs.ch42 = 1 and jbzl.gwycf = 1 and cffs.fsyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or cffs.sfrq >= @rq1) and (@rq2 = '' or cffs.sfrq < @rq2)) as jc42_gw
end
else if @type = 'linechart'
begin
    select month(jdrq) as yf, count(*) as jds,
        (select count(distinct ycfid) from sj_ycf_cqjc c where c.zt = 0 and c.zdyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and month(c.jcrq) = month(j.jdrq) and year(c.jcrq) = year(j.jdrq)) as cjs,
        (select count(*) from sj_ycf_cqjc c where c.zt = 0 and c.zdyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and month(c.jcrq) = month(j.jdrq) and year(c.jcrq) = year(j.jdrq)) as cjcs,
        sum(case when sbsc = 1 then 1 else 0 end) as sbscs,
        sum(case when jdyz2 < 13 then 1 else 0 end) as zyjds,
        sum(case when gwycf = 1 then 1 else 0 end) as gwjds,
        sum(case when ja = 1 and isnull(ckdj, 0) = 0 then 1 else 0 end) as ycflss
    from sj_ycf_jbzl j
    where zt = 0 and jdyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or jdrq >= @rq1) and (@rq2 = '' or jdrq < @rq2)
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
    select ycfid, ycfbh, xm, lxdh, jdrq, jdyz, jdyy, ycq from sj_ycf_jbzl
    where zt = 0 and jdyyid in (select dwid from dm_xtgl_dwdm where dqid like @dqid + '%') and (@rq1 = '' or jdrq >= @rq1) and (@rq2 = '' or jdrq < @rq2)
    order by jdrq desc
end
GO

-- 起始数据 --
-- 海南省的两个市、区及其妇幼保健院: dw1401 海口市(秀英区 460105), dw1402 三亚市(海棠区 460202)
insert into dm_xtgl_xzdq (yhid, dqid, sjdqid, arrdqid, dqmc, dqfhmc, xian, xzjb) values
    ('yh01', '460000', '', '460000', N'海南省', N'海南省', '', 2),
    ('yh01', '460100', '460000', '460000,460100', N'海口市', N'海南省海口市', '', 3),
    ('yh01', '460105', '460100', '460000,460100,460105', N'秀英区', N'海南省海口市秀英区', N'秀英区', 4),
    ('yh01', '460200', '460000', '460000,460200', N'三亚市', N'海南省三亚市', '', 3),
    ('yh01', '460202', '460200', '460000,460200,460202', N'海棠区', N'海南省三亚市海棠区', N'海棠区', 4)
insert into dm_xtgl_dwdm (dwid, yhid, mc, dqid, dqid_xq, xzdqid, xzjb, yyjb, lxdh) values
    ('dw1401', 'yh01', N'海口市妇幼保健院', '460105', '460105', '460105', 4, N'三级甲等', '0898-66661401'),
    ('dw1402', 'yh01', N'三亚市妇幼保健院', '460202', '460202', '460202', 4, N'二级甲等', '0898-88881402')
insert into dm_xtgl_dwdm_bmks (ksid, yhid, dwid, mc) values ('ks1401', 'yh01', 'dw1401', N'产科'), ('ks1402', 'yh01', 'dw1402', N'产科')
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm, lxdh) values
    ('ry1401', 'yh01', 'dw1401', 'ks1401', N'陈医生', '13900001401'),
    ('ry1402', 'yh01', 'dw1402', 'ks1402', N'林医生', '13900001402')
-- 操作员: czy1401 陈医生(省级 2, 看全省统计), czy1402 林医生(本单位 99); 二人都收转档申请(09004)
insert into dm_xtgl_qxgl_czy (czyid, yhid, dwid, ryid, czyjb) values ('czy1401', 'yh01', 'dw1401', 'ry1401', 2), ('czy1402', 'yh01', 'dw1402', 'ry1402', 99)
insert into dm_xtgl_qxgl_czyjs (czyid, jsid) values ('czy1401', '09004'), ('czy1402', '09004')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) select czyid, mkid, czfs from (
    select 'sj_ycf_wcbjgzt' as mkid, 'browse' as czfs union all select 'sj_ycf_zdjl', 'permit'
    union all select 'sj_ycf_wcbj_fmdj', 'add' union all select 'sj_ycf_wcbj_fmdj', 'edit'
    union all select 'sj_ycf_wcbjdgl', 'browse' union all select 'sj_ycf_swbgk', 'permit'
    union all select 'sj_ycf_wcbj_tjfx', 'total') m
    cross join (select 'czy1401' as czyid union all select 'czy1402') c
-- 底管档案按现住址(203003), 秀英区的产后访视由 dw1401 负责
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) values ('yh01', 'dw1401', '203003', N'底管档案地址类型', 'jtzz')
insert into dm_xtgl_xzdq_pqyy (yhid, dqid, dwid, pqyylb, xzdqid, zt) values ('yh01', '460105', 'dw1401', '1', '460105', 0)
GO
-- 孕产妇(2024年的孕期与分娩, 供统计; ycf1405、ycf1406 为当前的孕期):
-- ycf1401 吴芳 dw1401建档(10周), 已在dw1401分娩(单胎); ycf1402 郑丽 dw1401建档(13周), 高危(红), HIV阳性, 未分娩;
-- ycf1403 何静 dw1402建档(12周), 在dw1402剖宫产(巨大儿); ycf1404 林梅 dw1401建档(8周), 在dw1402分娩双胎(一死胎), 高危(黄, dw1402管理);
-- ycf1405 孙燕 dw1401建档(17周), 孕38周待产(双胎), 高危(黄, 尚无管理单位); ycf1406 黄娟 dw1402登记(未建档), 无管理单位;
-- gr1407 陈玲 只有个人信息(无孕产妇档案), 丈夫陈刚
insert into sj_fybj_grxx (yhid, grid, dwid, xm, xb, csrq, sfz_lx, sfz_hm, hkdz_arrdqid, hkdz_dqid, hkdz_dqfhmc, jtzz_arrdqid, jtzz_dqid, jtzz_dqfhmc, jtzz_mx,
    ycs_yc, ycs_cc, ycs_pgc, ycs_ssc, ycs_ydzc, ycs_zc, zt, last_modified) values
    ('yh01', 'gr1401', 'dw1401', N'吴芳', N'女', '1993-05-01', N'居民身份证', '460105199305010022', '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'滨海大道1号', 1, 1, 0, 0, 1, 0, 0, getdate()),
    ('yh01', 'gr1402', 'dw1401', N'郑丽', N'女', '1988-03-12', N'居民身份证', '460202198803120044', '460000,460200,460202', '460202', N'海南省三亚市海棠区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'长滨路2号', 2, 1, 0, 0, 1, 0, 0, getdate()),
    ('yh01', 'gr1403', 'dw1402', N'何静', N'女', '1996-09-09', N'居民身份证', '460202199609090028', '460000,460200,460202', '460202', N'海南省三亚市海棠区', '460000,460200,460202', '460202', N'海南省三亚市海棠区', N'海棠湾3号', 1, 1, 1, 1, 0, 0, 0, getdate()),
    ('yh01', 'gr1404', 'dw1401', N'林梅', N'女', '1985-02-02', N'居民身份证', '460105198502020046', '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'秀英路4号', 2, 2, 0, 0, 2, 1, 0, getdate()),
    ('yh01', 'gr1405', 'dw1401', N'孙燕', N'女', '1995-07-07', N'居民身份证', '460105199507070040', '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'海秀路5号', 1, 0, 0, 0, 0, 0, 0, getdate()),
    ('yh01', 'gr1406', 'dw1402', N'黄娟', N'女', '1999-01-01', N'居民身份证', '460105199901010068', '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'港湾路6号', 1, 0, 0, 0, 0, 0, 0, getdate()),
    ('yh01', 'gr1407', 'dw1401', N'陈玲', N'女', '1998-08-08', N'居民身份证', '460105199808080027', '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'龙昆路7号', 1, 0, 0, 0, 0, 0, 0, getdate())
insert into sj_fybj_grxx_ar (yhid, grid, fn_grid, fn_gx, dwid, xm, xb, csrq, sfz_lx, sfz_hm, zt, last_modified) values
    ('yh01', 'ar1401', 'gr1401', N'妻子', 'dw1401', N'吴强', N'男', '1991-01-01', N'居民身份证', '460105199101010011', 0, getdate()),
    ('yh01', 'ar1407', 'gr1407', N'妻子', 'dw1401', N'陈刚', N'男', '1996-06-06', N'居民身份证', '460105199606060013', 0, getdate())
insert into sj_ycf_jbzl (yhid, ycfid, grid, dwid, jdyyid, jdyy, jdysid, jdys, jd, ja, zt, xm, sfz_lx, sfz_hm, csrq, kh, ycfbh, lxdh, dqfl,
    mcyj, ycq, jdrq, jdyz, jdyz2, yc, cc, gwycf, ckdj, ckdj_fmrq, ycfsw, sbsc, sbsc_yz2, sbsc_scrq, sbsc_scdwid, sbsc_hiv_jg, sbsc_hiv_yxqz, sbsc_tp_jg, sbsc_tp_yxqz,
    sbsc_hbsab, sbsc_hbeab, sbsc_yg_yxqz, hkdz_arrdqid, hkdz_dqid, hkdz_dqfhmc, jtzz_arrdqid, jtzz_dqid, jtzz_dqfhmc, jtzz_mx, gsd_arrdqid, gsd_dqid, gsd_dqfhmc, gsdwid, gsdwmc,
    chxydz_fsyyid, chxydz_fsyymc, last_modified) values
    ('yh01', 'ycf1401', 'gr1401', 'dw1401', 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 1, 0, 0, N'吴芳', N'居民身份证', '460105199305010022', '1993-05-01', 'K1401', 'HN1401', '13800001401', N'是',
        '2024-01-01', '2024-10-07', '2024-03-11', '10', 10, 1, 0, 0, 1, '2024-09-27', 0, 1, 11, '2024-03-18', 'dw1401', N'阴性', 0, N'阴性', 0,
        N'阴性', N'阴性', 0, '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'滨海大道1号', '460000,460100,460105', '460105', N'海南省海口市秀英区', 'dw1401', N'海口市妇幼保健院',
        'dw1401', N'海口市妇幼保健院', getdate()),
    ('yh01', 'ycf1402', 'gr1402', 'dw1401', 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 1, 0, 0, N'郑丽', N'居民身份证', '460202198803120044', '1988-03-12', 'K1402', 'HN1402', '13800001402', N'否',
        '2024-05-01', '2025-02-05', '2024-07-31', '13', 13, 2, 1, 1, 0, null, 0, 1, 14, '2024-08-07', 'dw1401', N'阳性', 1, N'阴性', 0,
        N'阳性', N'阴性', 0, '460000,460200,460202', '460202', N'海南省三亚市海棠区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'长滨路2号', '460000,460100,460105', '460105', N'海南省海口市秀英区', 'dw1401', N'海口市妇幼保健院',
        null, null, getdate()),
    ('yh01', 'ycf1403', 'gr1403', 'dw1402', 'dw1402', N'三亚市妇幼保健院', 'ry1402', N'林医生', 1, 0, 0, N'何静', N'居民身份证', '460202199609090028', '1996-09-09', 'K1403', 'HN1403', '13800001403', N'是',
        '2024-02-01', '2024-11-07', '2024-04-25', '12', 12, 1, 0, 0, 1, '2024-10-28', 0, 1, 12, '2024-04-25', 'dw1402', N'阴性', 0, N'阴性', 0,
        N'阴性', N'阴性', 0, '460000,460200,460202', '460202', N'海南省三亚市海棠区', '460000,460200,460202', '460202', N'海南省三亚市海棠区', N'海棠湾3号', '460000,460200,460202', '460202', N'海南省三亚市海棠区', 'dw1402', N'三亚市妇幼保健院',
        null, null, getdate()),
    ('yh01', 'ycf1404', 'gr1404', 'dw1401', 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 1, 0, 0, N'林梅', N'居民身份证', '460105198502020046', '1985-02-02', 'K1404', 'HN1404', '13800001404', N'是',
        '2024-01-20', '2024-10-26', '2024-03-16', '8', 8, 2, 1, 1, 1, '2024-09-26', 0, 0, null, null, null, null, null, null, null,
        null, null, null, '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'秀英路4号', '460000,460100,460105', '460105', N'海南省海口市秀英区', 'dw1401', N'海口市妇幼保健院',
        null, null, getdate()),
    ('yh01', 'ycf1405', 'gr1405', 'dw1401', 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 1, 0, 0, N'孙燕', N'居民身份证', '460105199507070040', '1995-07-07', 'K1405', 'HN1405', '13800001405', N'是',
        dateadd(day, -266, convert(varchar(10), getdate(), 23)), dateadd(day, 14, convert(varchar(10), getdate(), 23)), dateadd(day, -147, convert(varchar(10), getdate(), 23)), '17', 17, 1, 0, 1, 0, null, 0, 0, null, null, null, null, null, null, null,
        null, null, null, '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'海秀路5号', '460000,460100,460105', '460105', N'海南省海口市秀英区', 'dw1401', N'海口市妇幼保健院',
        null, null, getdate()),
    ('yh01', 'ycf1406', 'gr1406', 'dw1402', 'dw1402', N'三亚市妇幼保健院', 'ry1402', N'林医生', 0, 0, 0, N'黄娟', N'居民身份证', '460105199901010068', '1999-01-01', 'K1406', 'HN1406', '13800001406', N'否',
        dateadd(day, -100, convert(varchar(10), getdate(), 23)), dateadd(day, 180, convert(varchar(10), getdate(), 23)), dateadd(day, -37, convert(varchar(10), getdate(), 23)), '9', 9, 1, 0, 0, 0, null, 0, 0, null, null, null, null, null, null, null,
        null, null, null, '460000,460100,460105', '460105', N'海南省海口市秀英区', '460000,460100,460105', '460105', N'海南省海口市秀英区', N'港湾路6号', null, null, null, null, null,
        null, null, getdate())
-- 基本情况: 叶酸服用(ysfy_gl), 产检所见胎数(ckjc_ts), 联系人
insert into sj_ycf_jbqk (yhid, ycfid, dwid, ysfy_gl, ckjc_ts, lxr, lxr_gx, lxr_lxdh, ar_xm, ar_csrq, zt, last_modified) values
    ('yh01', 'ycf1401', 'dw1401', N'是', 1, N'吴强', N'丈夫', '13900011401', N'吴强', '1991-01-01', 0, getdate()),
    ('yh01', 'ycf1402', 'dw1401', N'否', 1, N'郑军', N'丈夫', '13900011402', N'郑军', '1987-01-01', 0, getdate()),
    ('yh01', 'ycf1403', 'dw1402', N'是', 1, N'何伟', N'丈夫', '13900011403', N'何伟', '1995-01-01', 0, getdate()),
    ('yh01', 'ycf1404', 'dw1401', null, 2, N'林涛', N'丈夫', '13900011404', N'林涛', '1983-01-01', 0, getdate()),
    ('yh01', 'ycf1405', 'dw1401', N'是', 2, N'张强', N'丈夫', '13900011405', N'张强', '1994-01-01', 0, getdate()),
    ('yh01', 'ycf1406', 'dw1402', null, 1, N'黄明', N'丈夫', '13900011406', N'黄明', '1998-01-01', 0, getdate())
-- 产前检查: 吴芳 10/16/24/32/38周(10周为免费), 郑丽 14/22周, 林梅 9/16/24/30/34周(均在 dw1401), 何静 12周(dw1402), 孙燕 18周
insert into sj_ycf_cqjc (yhid, sjid, ycfid, dwid, jcrq, yz, yz2, free, zdyyid, zdyy, zdysid, zdys, zt, last_modified) values
    ('yh01', 'cq140101', 'ycf1401', 'dw1401', '2024-03-11', '10', 10, 1, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140102', 'ycf1401', 'dw1401', '2024-04-22', '16', 16, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140103', 'ycf1401', 'dw1401', '2024-06-17', '24', 24, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140104', 'ycf1401', 'dw1401', '2024-08-12', '32', 32, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140105', 'ycf1401', 'dw1401', '2024-09-23', '38', 38, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140201', 'ycf1402', 'dw1401', '2024-08-07', '14', 14, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140202', 'ycf1402', 'dw1401', '2024-10-02', '22', 22, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140301', 'ycf1403', 'dw1402', '2024-04-25', '12', 12, 0, 'dw1402', N'三亚市妇幼保健院', 'ry1402', N'林医生', 0, getdate()),
    ('yh01', 'cq140401', 'ycf1404', 'dw1401', '2024-03-23', '9', 9, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140402', 'ycf1404', 'dw1401', '2024-05-11', '16', 16, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140403', 'ycf1404', 'dw1401', '2024-07-06', '24', 24, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140404', 'ycf1404', 'dw1401', '2024-08-17', '30', 30, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140405', 'ycf1404', 'dw1401', '2024-09-14', '34', 34, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'cq140501', 'ycf1405', 'dw1401', dateadd(day, -140, convert(varchar(10), getdate(), 23)), '18', 18, 0, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate())
-- 医嘱: 吴芳10周的血常规(免费)与产后42天检查的B超, 何静12周的B超
insert into sj_fybj_jzjl (yhid, jzid, dwid, daid, grid, mkid, jzkh, jzrq, jzyyid, jzyy, jzksid, jzksmc, jzysid, jzys, zt, last_modified) values
    ('yh01', 'jz1401', 'dw1401', 'ycf1401', 'gr1401', '204', 'K1401', '2024-03-11', 'dw1401', N'海口市妇幼保健院', 'ks1401', N'产科', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'jz1402', 'dw1401', 'ycf1401', 'gr1401', '204', 'K1401', '2024-11-08', 'dw1401', N'海口市妇幼保健院', 'ks1401', N'产科', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'jz1403', 'dw1402', 'ycf1403', 'gr1403', '204', 'K1403', '2024-04-25', 'dw1402', N'三亚市妇幼保健院', 'ks1402', N'产科', 'ry1402', N'林医生', 0, getdate())
insert into sj_fybj_yzjl (yhid, sjid, jzid, dwid, yzid, yzmc, yzfl, lrsj, lrrid, lrr, free, process, zt, last_modified) values
    ('yh01', 'yz1401', 'jz1401', 'dw1401', 'yzdm1401', N'血常规', N'化验', '2024-03-11', 'ry1401', N'陈医生', 1, N'已完成', 0, getdate()),
    ('yh01', 'yz1402', 'jz1402', 'dw1401', 'yzdm1403', N'B超', N'影像', '2024-11-08', 'ry1401', N'陈医生', 0, N'已完成', 0, getdate()),
    ('yh01', 'yz1403', 'jz1403', 'dw1402', 'yzdm1403', N'B超', N'影像', '2024-04-25', 'ry1402', N'林医生', 0, N'已完成', 0, getdate())
-- 高危专案: gw1402 郑丽(红, 妊娠期高血压, dw1401管理, 一次随访), gw1404 林梅(黄, 年龄≥35岁, dw1402管理), gw1405 孙燕(黄, 乙肝, 尚无管理单位)
insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, dwid, gwjdyyid, gwjdyy, gwjdrq, gwjb, topcolor, gldwid, gldwmc, gwja, gwzg, zt, last_modified) values
    ('yh01', 'gw1402', 'ycf1402', 'dw1401', 'dw1401', N'海口市妇幼保健院', '2024-09-18', N'高风险', 'red', 'dw1401', N'海口市妇幼保健院', 0, 0, 0, getdate()),
    ('yh01', 'gw1404', 'ycf1404', 'dw1402', 'dw1402', N'三亚市妇幼保健院', '2024-09-20', N'低风险', 'yellow', 'dw1402', N'三亚市妇幼保健院', 0, 0, 0, getdate()),
    ('yh01', 'gw1405', 'ycf1405', 'dw1401', 'dw1401', N'海口市妇幼保健院', dateadd(day, -140, convert(varchar(10), getdate(), 23)), N'较高风险', 'yellow', null, null, 0, 0, 0, getdate())
insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, dwid, ysdm, gwys, fxrq, fxyz2, zg, zt, last_modified) values
    ('yh01', 'gy1402', 'gw1402', 'dw1401', '201', N'妊娠期高血压', '2024-09-18', 20, 0, 0, getdate()),
    ('yh01', 'gy1404', 'gw1404', 'dw1402', '101', N'年龄≥35岁', '2024-09-20', 34, 0, 0, getdate()),
    ('yh01', 'gy1405', 'gw1405', 'dw1401', '60301', N'乙型病毒性肝炎', dateadd(day, -140, convert(varchar(10), getdate(), 23)), 18, 0, 0, getdate())
-- 高危管理台账: 郑丽由县级确认管理, 林梅、孙燕尚未确认
insert into sj_ycf_gwycf_gltz (yhid, tzid, gwycfid, ycfid, gl_shi, gl_shi_qr, gl_xian, gl_xian_qr, gl_xian_qr_dwid, gl_xiang, gl_xiang_qr, gl_cun, gl_cun_qr, gl_zz, dwid, zt, last_modified) values
    ('yh01', 'tz1402', 'gw1402', 'ycf1402', 0, 0, 1, 1, 'dw1401', 0, 0, 0, 0, 0, 'dw1401', 0, getdate()),
    ('yh01', 'tz1404', 'gw1404', 'ycf1404', 0, 0, 1, 0, null, 0, 0, 0, 0, 0, 'dw1402', 0, getdate()),
    ('yh01', 'tz1405', 'gw1405', 'ycf1405', 0, 0, 1, 0, null, 0, 0, 0, 0, 0, 'dw1401', 0, getdate())
insert into sj_ycf_gwycf_sfb (yhid, sjid, gwycfid, dwid, sfrq, yz, sfyy, sfyyid, sffs, zt, last_modified) values
    ('yh01', 'sf1402', 'gw1402', 'dw1401', '2024-10-02', '22', N'海口市妇幼保健院', 'dw1401', N'门诊', 0, getdate())
-- 入院与分娩: ck1401 吴芳(dw1401, 阴道分娩, 男婴), ck1403 何静(dw1402, 剖宫产, 巨大儿女婴, 产后出血600ml), ck1404 林梅(dw1402, 双胎: 男婴、女死胎)
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, jzkh, ryrq, mcyj, ry_zyh, ryksid, ryksmc, fmdj, fmrq, cy, cy_rq, process, zt, last_modified) values
    ('yh01', 'ck1401', 'ycf1401', 'gr1401', 'dw1401', 'K1401', '2024-09-26', '2024-01-01', 'Z1401', 'ks1401', N'产科', 1, '2024-09-27', 1, '2024-09-30', N'出院', 0, getdate()),
    ('yh01', 'ck1403', 'ycf1403', 'gr1403', 'dw1402', 'K1403', '2024-10-27', '2024-02-01', 'Z1403', 'ks1402', N'产科', 1, '2024-10-28', 1, '2024-11-01', N'出院', 0, getdate()),
    ('yh01', 'ck1404', 'ycf1404', 'gr1404', 'dw1402', 'K1404', '2024-09-25', '2024-01-20', 'Z1404', 'ks1402', N'产科', 1, '2024-09-26', 1, '2024-09-30', N'出院', 0, getdate())
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, dwid, jsyyid, jsyy, jsysid, jsys, fmsj, fmyz, fmyz2, fmfs, sszz, ts, ts2, csddfl, zg, wjqk, wjqk_qj, zz, tpmc, tpmcsj, zt, last_modified) values
    ('yh01', 'ck1401', 'gr1401', 'dw1401', 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', '2024-09-27 08:00', '38+4', 38, N'阴道自然分娩(会阴未切)', null, N'单胎', 1, N'区县级医院', N'平安', N'无', N'无', N'无', 1, '2024-09-27 08:10', 0, getdate()),
    ('yh01', 'ck1403', 'gr1403', 'dw1402', 'dw1402', N'三亚市妇幼保健院', 'ry1402', N'林医生', '2024-10-28 10:00', '38+4', 38, N'子宫下段横切口剖宫产', N'巨大儿', N'单胎', 1, N'区县级医院', N'平安', N'无', N'无', N'无', 1, '2024-10-28 10:15', 0, getdate()),
    ('yh01', 'ck1404', 'gr1404', 'dw1402', 'dw1402', N'三亚市妇幼保健院', 'ry1402', N'林医生', '2024-09-26 14:00', '35+5', 35, N'阴道自然分娩(会阴侧切)', null, N'双胎', 2, N'区县级医院', N'平安', N'无', N'无', N'无', 1, '2024-09-26 14:30', 0, getdate())
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, dwid, ccmc, kssj, cxl, zt, last_modified) values
    ('yh01', 'cc1403', 'ck1403', 'gr1403', 'dw1402', N'第四产程', '2024-10-28 10:15', 600, 0, getdate())
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, cssj, csyz, csjj, tz, aspf_zf, xsesw, csqx, xsezx, zt, last_modified) values
    ('yh01', 'et1401', 'ck1401', N'吴芳之子', N'男', '2024-09-27 08:00', '38+4', N'存活', 3200, 9, 0, 0, 0, 0, getdate()),
    ('yh01', 'et1403', 'ck1403', N'何静之女', N'女', '2024-10-28 10:00', '38+4', N'存活', 4100, 12, 0, 0, 0, 0, getdate()),
    ('yh01', 'et1404a', 'ck1404', N'林梅之子', N'男', '2024-09-26 14:00', '35+5', N'存活', 2300, 8, 0, 0, 0, 0, getdate()),
    ('yh01', 'et1404b', 'ck1404', N'林梅之女', N'女', '2024-09-26 14:05', '35+5', N'死胎', 1800, null, 0, 0, 0, 0, getdate())
-- 新生儿筛查: 吴芳之子四项都筛, 何静之女筛了苯丙酮尿症(pku)和甲低(ch)
insert into sj_ycf_ck_xsedj_jbqk (yhid, etid, pku, ch, g6pd, tlsc) values ('yh01', 'et1401', 1, 1, 1, 1), ('yh01', 'et1403', 1, 1, 0, 0)
-- 出生医学证明: 吴芳之子首次签发(dw1401), 何静之女补发(dw1402)
insert into sj_cszm_qf (yhid, qfid, etid, zmlx, xm, xb, cssj, dwid, qfr, qfrid, qfrq, zt) values
    ('yh01', 'qf1401', 'et1401', N'医疗保健机构内出生的首次签发', N'吴芳之子', N'男', '2024-09-27 08:00', 'dw1401', N'陈医生', 'ry1401', '2024-10-02', 0),
    ('yh01', 'qf1403', 'et1403', N'医疗保健机构内出生的补发', N'何静之女', N'女', '2024-10-28 10:00', 'dw1402', N'林医生', 'ry1402', '2024-11-02', 0)
-- 产后访视: 吴芳产后42天检查(dw1401), 林梅产后10天访视(dw1402)
insert into sj_ycf_chfs_cffs (yhid, fsid, ycfid, ckid, grid, dwid, sfrq, ch42, fsyyid, fsyy, fsysid, fsys, zt, last_modified) values
    ('yh01', 'fs1401', 'ycf1401', 'ck1401', 'gr1401', 'dw1401', '2024-11-08', 1, 'dw1401', N'海口市妇幼保健院', 'ry1401', N'陈医生', 0, getdate()),
    ('yh01', 'fs1404', 'ycf1404', 'ck1404', 'gr1404', 'dw1402', '2024-10-06', 0, 'dw1402', N'三亚市妇幼保健院', 'ry1402', N'林医生', 0, getdate())
-- 两癌筛查: dw1401 三月、十一月各一, dw1402 十一月一
insert into sj_lasc_scdj (yhid, djid, grid, lasc_rq, lasc_scdwid, scbh) values
    ('yh01', 'ls1401', 'gr1401', '2024-03-15', 'dw1401', 'LA1401'),
    ('yh01', 'ls1402', 'gr1402', '2024-11-20', 'dw1401', 'LA1402'),
    ('yh01', 'ls1403', 'gr1403', '2024-11-05', 'dw1402', 'LA1403')
-- 孙燕三天后的产检预约; 三亚的林医生昨天申请转入郑丽的档案(待 dw1401 受理)
insert into sj_fybj_yytz (yhid, yyid, daid, dwid, dyb, dybid, yyfl, yyrq, yyrq_sj, yd, gb, gq, zt, last_modified) values
    ('yh01', 'yy1405', 'ycf1405', 'dw1401', 'sj_ycf_cqjc', 'cq140501', N'产前检查', dateadd(day, 3, convert(varchar(10), getdate(), 23)), N'上午', 0, 0, 0, 0, getdate())
insert into sj_fybj_zdjl (yhid, sjid, dyb, dybid, type, czsj, czjgid, czjgmc, czr, czrid, czsm, js_dwid, js_dwmc, js_qr, js_success, dwid, zt, last_modified) values
    ('yh01', 'zd1401', 'sj_ycf_jbzl', 'ycf1402', 'gszr', dateadd(day, -1, getdate()), 'dw1402', N'三亚市妇幼保健院', N'林医生', 'ry1402', N'孕妇户籍在三亚, 申请转入管理', 'dw1401', N'海口市妇幼保健院', 0, 0, 'dw1402', 0, getdate())
GO
