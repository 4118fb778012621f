-- 医嘱与结果: 医嘱目录, 医嘱、化验、影像的视图, 报告单、申请单和门诊病历打印的过程, 以及一位孕妇的就诊、医嘱、结果和处方

-- 医嘱(未删除)
create view vw_fybj_yzjl as
select yzjl.yhid, yzjl.sjid, yzjl.jzid, yzjl.yzid, yzjl.yzmc, yzjl.yzfl, yzjl.yzdh, yzjl.sl, yzjl.free, yzjl.xh, yzjl.process,
    yzjl.yz_zxsj, yzjl.yz_zxqr, yzjl.lrr, yzjl.lrsj, yzjl.dwid
from sj_fybj_yzjl yzjl
where yzjl.zt = 0
GO
-- 申请单: 医嘱及其目录的检查地点和注意事项
create view vw_fybj_yzjl_sqd as
select yzjl.yhid, yzjl.sjid, yzjl.jzid, yzjl.yzfl, yzjl.xh, dm.mc, dm.jcdd, dm.bzsm
from sj_fybj_yzjl yzjl inner join dm_xtgl_yzdm dm on yzjl.yzid = dm.yzid and yzjl.yhid = dm.yhid
where yzjl.zt = 0
GO
-- 报告单: 化验、影像医嘱
create view vw_fybj_yzjl_bgd as
select yzjl.yhid, yzjl.sjid, yzjl.jzid, yzjl.yzid, yzjl.yzfl, yzjl.yzmc, yzjl.process
from sj_fybj_yzjl yzjl
where yzjl.zt = 0 and yzjl.yzfl in ('化验', '影像')
GO
-- 化验结果项目, 带化验单和就诊信息(daid 即孕产妇档案 ycfid)
create view vw_fybj_jzjl_hyjg as
select mx.yhid, mx.sjid, mx.hyid, mx.jzid, mx.yzid, mx.dwid, mx.xmmc, mx.ywsx, mx.jg, mx.pj, mx.dw, mx.ckbz, mx.xh,
    hyjc.zxsj, hyjc.shysid, hyjc.last_modified, jzjl.daid, jzjl.daid as ycfid, jzjl.jzrq, jzjl.jzyyid, jzjl.jzyy, jzjl.jzysid, jzjl.jzys
from sj_fybj_yzjl_hyjc_mx mx
inner join sj_fybj_yzjl_hyjc hyjc on mx.hyid = hyjc.hyid and mx.yhid = hyjc.yhid
inner join sj_fybj_jzjl jzjl on mx.jzid = jzjl.jzid and mx.yhid = jzjl.yhid
where mx.zt = 0 and hyjc.zt = 0 and jzjl.zt = 0
GO
-- 化验结果项目, 带医嘱名称
create view vw_yzjl_hyjc as
select mx.yhid, mx.sjid, mx.hyid, mx.jzid, mx.yzid, yzjl.yzmc, mx.xmmc, mx.jg, mx.pj, mx.dw
from sj_fybj_yzjl_hyjc_mx mx inner join sj_fybj_yzjl yzjl on mx.jzid = yzjl.jzid and mx.yzid = yzjl.yzid and mx.yhid = yzjl.yhid
where mx.zt = 0 and yzjl.zt = 0
GO

-- 一次就诊中一条目录医嘱的结果录入项: 影像为其影像结果(没有时 yxid 为 temp_<yzid>), 化验为目录的各项目及已有结果
create procedure proc_fybj_yzload @yhid varchar(50), @dwid varchar(50), @jzid varchar(50), @yzid varchar(50), @yzfl nvarchar(20) as
if @yzfl = N'影像'
begin
    select isnull(yx.yxid, 'temp_' + dm.yzid) as yxid, dm.yzid, yx.yxjg, yx.yxlr, yx.yxjl
    from dm_xtgl_yzdm dm left join sj_fybj_yzjl_yxjc yx on yx.yzid = dm.yzid and yx.yhid = dm.yhid and yx.jzid = @jzid and yx.zt = 0
    where dm.yhid = @yhid and dm.yzid = @yzid
end
else
begin
    select isnull(hymx.sjid, 'temp' + mx.xmid) as sjid, hyjc.hyid, mx.xmmc, mx.ywsx, isnull(hymx.jg, '') as jg, isnull(hymx.pj, '') as pj,
        mx.dw as unit, mx.ckbz as bzz, isnull(hymx.bz, '') as bz, mx.xh
    from dm_xtgl_yzdm_mx mx
    left join sj_fybj_yzjl_hyjc hyjc on hyjc.yzid = mx.yzid and hyjc.yhid = mx.yhid and hyjc.jzid = @jzid and hyjc.zt = 0
    left join sj_fybj_yzjl_hyjc_mx hymx on hymx.hyid = hyjc.hyid and hymx.yhid = mx.yhid and hymx.xmmc = mx.xmmc and hymx.zt = 0
    where mx.yhid = @yhid and mx.yzid = @yzid and mx.zt = 0
    order by mx.xh
end
GO
-- 化验报告单: 医嘱的化验单、就诊、病人及住院信息
create procedure proc_pub_report_hyjc @sjid varchar(50), @dyb varchar(50) as
select hyjc.hyid, jzjl.jzyy, yzjl.yzmc + '检验报告单' as title, hyjc.yqmc, jzjl.jzkh as kh, grxx.xm, grxx.xb,
    datediff(year, grxx.csrq, jzjl.jzrq) as nl, jzjl.jzksmc, dm.bbfl, rydj.ry_zyh as zyh, rydj.ry_bch as ch,
    hyjc.zxsj, hyjc.zxys, hyjc.shys, hyjc.shsj
from sj_fybj_yzjl yzjl
inner join sj_fybj_yzjl_hyjc hyjc on hyjc.jzid = yzjl.jzid and hyjc.yzid = yzjl.yzid and hyjc.yhid = yzjl.yhid and hyjc.zt = 0
inner join sj_fybj_jzjl jzjl on jzjl.jzid = yzjl.jzid and jzjl.yhid = yzjl.yhid
left join sj_fybj_grxx grxx on grxx.grid = jzjl.grid and grxx.yhid = jzjl.yhid
left join dm_xtgl_yzdm dm on dm.yzid = yzjl.yzid and dm.yhid = yzjl.yhid
left join sj_ycf_ck_yszd yszd on jzjl.dyb = 'sj_ycf_ck_yszd' and yszd.zdid = jzjl.dybid and yszd.yhid = jzjl.yhid
left join sj_ycf_ck_rydj rydj on rydj.ckid = yszd.ckid and rydj.yhid = yszd.yhid
where yzjl.sjid = @sjid
GO
-- 影像报告单
create procedure proc_pub_report_yxjc @sjid varchar(50), @dyb varchar(50) as
select yx.yxid, jzjl.jzyy, yzjl.yzmc + '检查报告单' as title, null as yqmc, jzjl.jzkh as kh, grxx.xm, grxx.xb,
    datediff(year, grxx.csrq, jzjl.jzrq) as nl, jzjl.jzksmc, dm.jcbw, rydj.ry_zyh as zyh, rydj.ry_bch as ch,
    yx.zxsj, yx.zxys, yx.shys, yx.shsj, yx.yxlr, yx.yxjl
from sj_fybj_yzjl yzjl
inner join sj_fybj_yzjl_yxjc yx on yx.jzid = yzjl.jzid and yx.yzid = yzjl.yzid and yx.yhid = yzjl.yhid and yx.zt = 0
inner join sj_fybj_jzjl jzjl on jzjl.jzid = yzjl.jzid and jzjl.yhid = yzjl.yhid
left join sj_fybj_grxx grxx on grxx.grid = jzjl.grid and grxx.yhid = jzjl.yhid
left join dm_xtgl_yzdm dm on dm.yzid = yzjl.yzid and dm.yhid = yzjl.yhid
left join sj_ycf_ck_yszd yszd on jzjl.dyb = 'sj_ycf_ck_yszd' and yszd.zdid = jzjl.dybid and yszd.yhid = jzjl.yhid
left join sj_ycf_ck_rydj rydj on rydj.ckid = yszd.ckid and rydj.yhid = yszd.yhid
where yzjl.sjid = @sjid
GO
-- 检查申请单: 医嘱、就诊及病人信息
create procedure proc_pub_sqd_jzjl @sjid varchar(50), @type nvarchar(20), @dyb varchar(50) as
select jzjl.jzyy, yzjl.yzmc + '申请单' as title, null as yqmc, jzjl.jzkh as kh, grxx.xm, grxx.xb,
    datediff(year, grxx.csrq, jzjl.jzrq) as nl, jzjl.jzksmc, @type as type, dm.jcbw, dm.bbfl, rydj.ry_zyh as zyh, rydj.ry_bch as ch,
    jzjl.cbzd, jzjl.zssm, jzjl.bssm, yzjl.yzmc, jzjl.jzrq, jzjl.jzys
from sj_fybj_yzjl yzjl
inner join sj_fybj_jzjl jzjl on jzjl.jzid = yzjl.jzid and jzjl.yhid = yzjl.yhid
left join sj_fybj_grxx grxx on grxx.grid = jzjl.grid and grxx.yhid = jzjl.yhid
left join dm_xtgl_yzdm dm on dm.yzid = yzjl.yzid and dm.yhid = yzjl.yhid
left join sj_ycf_ck_yszd yszd on jzjl.dyb = 'sj_ycf_ck_yszd' and yszd.zdid = jzjl.dybid and yszd.yhid = jzjl.yhid
left join sj_ycf_ck_rydj rydj on rydj.ckid = yszd.ckid and rydj.yhid = yszd.yhid
where yzjl.sjid = @sjid and yzjl.zt = 0
GO

-- 医嘱操作权限: 张医生录入、删除, 李护士执行确认
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_ycf_yzjl', 'edit')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_ycf_yzjl', 'delete')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_fybj_yzjl', 'delete')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy02', 'sj_ycf_yzjl', 'permit')
GO

-- 医嘱目录(化验、影像)及化验项目, 项目对应的医疗服务项目
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, bbfl, jcbw, jcdd, bzsm, zt) values ('yh01', 'yz001', 'dw01', N'传染病筛查', N'化验', N'血清', null, N'检验科(门诊一楼)', N'可不空腹', 0)
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, bbfl, jcbw, jcdd, bzsm, zt) values ('yh01', 'yz002', 'dw01', N'产前筛查', N'化验', N'血清', null, N'检验科(门诊一楼)', N'孕15-20周抽血', 0)
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, bbfl, jcbw, jcdd, bzsm, zt) values ('yh01', 'yz003', 'dw01', N'产科B超', N'影像', null, N'子宫及胎儿', N'B超室(门诊二楼)', N'请适度憋尿|检查时带好就诊卡', 0)
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, bbfl, jcbw, jcdd, bzsm, zt) values ('yh01', 'yz004', 'dw01', N'OGTT', N'化验', N'静脉血', null, N'检验科(门诊一楼)', N'空腹8小时以上', 0)
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, bbfl, jcbw, jcdd, bzsm, zt) values ('yh01', 'yz005', 'dw01', N'血常规', N'化验', N'全血', null, N'检验科(门诊一楼)', N'可不空腹', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm011', 'yz001', N'HIV抗体', 'HIV', null, N'阴性', 1, 'dm_xtgl_ylfwxm', 'fw011', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm012', 'yz001', N'梅毒螺旋体抗体', 'TPPA', null, N'阴性', 2, 'dm_xtgl_ylfwxm', 'fw012', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm021', 'yz002', N'甲胎蛋白', 'AFP', 'MoM', '0.5-2.5', 1, 'dm_xtgl_ylfwxm', 'fw021', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm022', 'yz002', N'21三体风险', N'21三体风险', null, N'<1:270', 2, 'dm_xtgl_ylfwxm', 'fw022', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm023', 'yz002', N'18三体风险', N'18三体风险', null, N'<1:350', 3, 'dm_xtgl_ylfwxm', 'fw023', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm041', 'yz004', N'空腹血糖', 'GLU0', 'mmol/L', '<5.1', 1, 'dm_xtgl_ylfwxm', 'fw041', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm042', 'yz004', N'餐后1小时', 'GLU1', 'mmol/L', '<10.0', 2, 'dm_xtgl_ylfwxm', 'fw042', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm043', 'yz004', N'餐后2小时', 'GLU2', 'mmol/L', '<8.5', 3, 'dm_xtgl_ylfwxm', 'fw043', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm051', 'yz005', N'血红蛋白', 'HGB', 'g/L', '110-150', 1, 'dm_xtgl_ylfwxm', 'fw051', 0)
insert into dm_xtgl_yzdm_mx (yhid, xmid, yzid, xmmc, ywsx, dw, ckbz, xh, dyb, dybid, zt) values ('yh01', 'xm052', 'yz005', N'白细胞', 'WBC', '10^9/L', '3.5-9.5', 2, 'dm_xtgl_ylfwxm', 'fw052', 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw011', N'人类免疫缺陷病毒抗体测定', 0, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw012', N'梅毒螺旋体特异抗体测定', 0, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw021', N'甲胎蛋白测定', 1, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw022', N'唐氏综合征筛查', 1, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw023', N'唐氏综合征筛查', 1, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw041', N'葡萄糖测定', 0, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw042', N'葡萄糖测定', 0, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw043', N'葡萄糖测定', 0, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw051', N'血细胞分析', 0, 0)
insert into dm_xtgl_ylfwxm (yhid, dm, mc, bhlr, zt) values ('yh01', 'fw052', N'血细胞分析', 0, 0)
GO

-- 孕妇王丽: 个人信息, 孕产妇档案(末次月经 2025-06-01), 住院登记及一条医生诊断
insert into sj_fybj_grxx (yhid, grid, xm, xb, csrq, sfz_hm, sfz_lx, ycs_yc, ycs_cc, dwid, zt) values ('yh01', 'yzgr01', N'王丽', N'女', '1995-03-08', '450103199503081526', N'居民身份证', 2, 1, 'dw01', 0)
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, csrq, nl, sfz_hm, lxdh, kh, ycfbh, bjscbh, mcyj, ycq, jdrq, jdys, jdysid, jdyy, jdyyid, dwid, sbsc, ckdj, zt)
values ('yh01', 'yzycf01', 'yzgr01', N'王丽', '1995-03-08', 30, '450103199503081526', '13800000001', 'K0001', 'YCF2025001', 'JK45010300001', '2025-06-01', '2026-03-08', '2025-07-20', N'张医生', 'ry01', N'妇幼保健院', 'dw01', 'dw01', 0, 0, 0)
insert into sj_ycf_ck_rydj (yhid, ckid, grid, daid, dyb, dybid, ry_zyh, ry_bch, ry_bfh, hljb, bqdj, ryrq, ryksid, ryksmc, dwid, zt)
values ('yh01', 'yzck01', 'yzgr01', 'yzycf01', 'sj_ycf_jbzl', 'yzycf01', 'Z2025001', '12', '3', N'二级护理', N'一般', '2025-12-12 07:30', 'ks01', N'产科', 'dw01', 0)
insert into sj_ycf_ck_yszd (yhid, zdid, ckid, grid, dwid, zdrq, zdys, zdysid, bqzd, bqdj, yz, yz_zx, hljh, zt)
values ('yh01', 'yzzd01', 'yzck01', 'yzgr01', 'dw01', '2025-12-12 08:00', N'张医生', 'ry01', N'孕27+5周, 妊娠期贫血', N'一般', 1, 0, 0, 0)
GO

-- 就诊: yzjz01 门诊产检(已开医嘱), yzjz02 病房医生诊断, yzjz03 门诊产检(尚无医嘱)
insert into sj_fybj_jzjl (yhid, jzid, daid, dyb, dybid, grid, jzdh, jzkh, jzksid, jzksmc, jzrq, jzys, jzysid, jzyy, jzyyid, dwid, zssm, bssm, cbzd, zt)
values ('yh01', 'yzjz01', 'yzycf01', 'sj_ycf_jbzl', 'yzycf01', 'yzgr01', '2512100001', 'K0001', 'ks01', N'产科', '2025-12-10 09:30', N'张医生', 'ry01', N'妇幼保健院', 'dw01', 'dw01', N'孕27周, 无不适', N'孕期经过顺利', N'宫内孕27+3周', 0)
insert into sj_fybj_jzjl (yhid, jzid, daid, dyb, dybid, grid, jzdh, jzkh, jzksid, jzksmc, jzrq, jzys, jzysid, jzyy, jzyyid, dwid, zssm, bssm, cbzd, zt)
values ('yh01', 'yzjz02', 'yzycf01', 'sj_ycf_ck_yszd', 'yzzd01', 'yzgr01', '2512120001', 'K0001', 'ks01', N'产科', '2025-12-12 08:00', N'张医生', 'ry01', N'妇幼保健院', 'dw01', 'dw01', N'头晕乏力3天', null, N'妊娠期贫血', 0)
insert into sj_fybj_jzjl (yhid, jzid, daid, dyb, dybid, grid, jzdh, jzkh, jzksid, jzksmc, jzrq, jzys, jzysid, jzyy, jzyyid, dwid, zssm, bssm, cbzd, zt)
values ('yh01', 'yzjz03', 'yzycf01', 'sj_ycf_jbzl', 'yzycf01', 'yzgr01', '2512140001', 'K0001', 'ks01', N'产科', '2025-12-14 08:30', N'张医生', 'ry01', N'妇幼保健院', 'dw01', 'dw01', N'孕28周, 产检', null, N'宫内孕28周', 0)
GO

-- yzjz01 的医嘱: 已执行、待缴费的血常规, 已完成的 OGTT 和 B超, 待执行的传染病筛查和产前筛查, 又一条待缴费的血常规
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, yz_zxqrr, yz_zxqrrid, yz_zxqrsj, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz01', 'yzjz01', 'yz005', N'血常规', N'化验', '251210000101', 1, 0, 1, N'已执行', 1, N'李护士', 'ry02', '2025-12-10 10:00', N'张医生', 'ry01', '2025-12-10 09:40', 'dw01', 0, 0)
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz02', 'yzjz01', 'yz005', N'血常规', N'化验', '251210000102', 1, 0, 2, N'待缴费', 0, N'张医生', 'ry01', '2025-12-10 09:40', 'dw01', 0, 0)
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, yz_zxsj, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz03', 'yzjz01', 'yz004', N'OGTT', N'化验', '251210000103', 1, 0, 3, N'已完成', 0, '2025-12-10 10:30', N'张医生', 'ry01', '2025-12-10 09:40', 'dw01', 0, 0)
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, yz_zxsj, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz04', 'yzjz01', 'yz003', N'产科B超', N'影像', '251210000104', 1, 0, 4, N'已完成', 0, '2025-12-10 11:00', N'张医生', 'ry01', '2025-12-10 09:40', 'dw01', 0, 0)
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, yz_zxsj, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz05', 'yzjz01', 'yz001', N'传染病筛查', N'化验', '251210000105', 1, 0, 5, N'待执行', 0, '2025-12-10 10:00', N'张医生', 'ry01', '2025-12-10 09:40', 'dw01', 0, 0)
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, yz_zxsj, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz06', 'yzjz01', 'yz002', N'产前筛查', N'化验', '251210000106', 1, 0, 6, N'待执行', 0, '2025-12-10 10:00', N'张医生', 'ry01', '2025-12-10 09:40', 'dw01', 0, 0)
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz07', 'yzjz01', 'yz005', N'血常规', N'化验', '251210000107', 1, 0, 7, N'待缴费', 0, N'张医生', 'ry01', '2025-12-10 09:45', 'dw01', 0, 0)
-- yzjz02 (病房) 的医嘱: 待执行的血常规和 B超
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, yz_zxsj, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz11', 'yzjz02', 'yz005', N'血常规', N'化验', '251212000101', 1, 0, 1, N'待执行', 0, '2025-12-12 09:00', N'张医生', 'ry01', '2025-12-12 08:10', 'dw01', 0, 0)
insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, yz_zxsj, lrr, lrrid, lrsj, dwid, dy, zt)
values ('yh01', 'yzyz12', 'yzjz02', 'yz003', N'产科B超', N'影像', '251212000102', 1, 0, 2, N'待执行', 0, '2025-12-12 09:00', N'张医生', 'ry01', '2025-12-12 08:10', 'dw01', 0, 0)
GO

-- 结果: OGTT 化验单及三项结果, B超影像结果及一张图, 产前筛查的已录项目, 病房血常规的两项结果
insert into sj_fybj_yzjl_hyjc (yhid, hyid, jzid, yzid, dwid, hyjg, jglx, yqmc, zxsj, zxys, zxysid, shsj, shys, shysid, last_modified, zt)
values ('yh01', 'yzhy03', 'yzjz01', 'yz004', 'dw01', N'异常', N'录入', N'全自动生化分析仪', '2025-12-10 10:30', N'李护士', 'ry02', '2025-12-10 12:00', N'张医生', 'ry01', '2025-12-10 12:00', 0)
insert into sj_fybj_yzjl_hyjc_mx (yhid, sjid, hyid, jzid, yzid, dwid, xmmc, ywsx, jg, pj, dw, ckbz, xh, zt) values ('yh01', 'yzmx31', 'yzhy03', 'yzjz01', 'yz004', 'dw01', N'空腹血糖', 'GLU0', '4.6', '', 'mmol/L', '<5.1', 1, 0)
insert into sj_fybj_yzjl_hyjc_mx (yhid, sjid, hyid, jzid, yzid, dwid, xmmc, ywsx, jg, pj, dw, ckbz, xh, zt) values ('yh01', 'yzmx32', 'yzhy03', 'yzjz01', 'yz004', 'dw01', N'餐后1小时', 'GLU1', '10.6', N'↑', 'mmol/L', '<10.0', 2, 0)
insert into sj_fybj_yzjl_hyjc_mx (yhid, sjid, hyid, jzid, yzid, dwid, xmmc, ywsx, jg, pj, dw, ckbz, xh, zt) values ('yh01', 'yzmx33', 'yzhy03', 'yzjz01', 'yz004', 'dw01', N'餐后2小时', 'GLU2', '7.9', '', 'mmol/L', '<8.5', 3, 0)
insert into sj_fybj_yzjl_yxjc (yhid, yxid, jzid, yzid, dwid, img, jglx, yxjg, yxlr, yxjl, zxsj, zxys, zxysid, shsj, shys, shysid, xh, last_modified, zt)
values ('yh01', 'yzyx04', 'yzjz01', 'yz003', 'dw01', 1, N'录入', N'未见异常', N'宫内单活胎, 头位, 胎心规律', N'宫内妊娠, 单活胎', '2025-12-10 11:00', N'张医生', 'ry01', '2025-12-10 11:20', N'张医生', 'ry01', 0, '2025-12-10 11:20', 0)
insert into sj_fybj_yzjl_yxjc_yx (yhid, sjid, yxid, jzid, yzid, yxlx, img, last_modified, zt) values ('yh01', 'yzyxf04', 'yzyx04', 'yzjz01', 'yz003', 'http', 'http://127.0.0.1:8080/Photo/YXJC/yzyxf04.png', '2025-12-10 11:20', 0)
insert into sj_fybj_yzjl_hyjc (yhid, hyid, jzid, yzid, dwid, jglx, zxsj, zxys, zxysid, last_modified, zt)
values ('yh01', 'yzhy06', 'yzjz01', 'yz002', 'dw01', N'录入', '2025-12-10 10:00', N'李护士', 'ry02', '2025-12-10 15:00', 0)
insert into sj_fybj_yzjl_hyjc_mx (yhid, sjid, hyid, jzid, yzid, dwid, xmmc, ywsx, jg, pj, dw, ckbz, xh, zt) values ('yh01', 'yzmx61', 'yzhy06', 'yzjz01', 'yz002', 'dw01', N'甲胎蛋白', 'AFP', '1.12', '', 'MoM', '0.5-2.5', 1, 0)
insert into sj_fybj_yzjl_hyjc_mx (yhid, sjid, hyid, jzid, yzid, dwid, xmmc, ywsx, jg, pj, dw, ckbz, xh, zt) values ('yh01', 'yzmx62', 'yzhy06', 'yzjz01', 'yz002', 'dw01', N'21三体风险', N'21三体风险', '1:1200', '', '', N'<1:270', 2, 0)
insert into sj_fybj_yzjl_hyjc_mx (yhid, sjid, hyid, jzid, yzid, dwid, xmmc, ywsx, jg, pj, dw, ckbz, xh, zt) values ('yh01', 'yzmx63', 'yzhy06', 'yzjz01', 'yz002', 'dw01', N'采血时体重', 'TZ', '62', '', 'kg', null, 9, 0)
insert into sj_fybj_yzjl_hyjc (yhid, hyid, jzid, yzid, dwid, jglx, zxsj, zxys, zxysid, last_modified, zt)
values ('yh01', 'yzhy11', 'yzjz02', 'yz005', 'dw01', N'录入', '2025-12-12 09:00', N'李护士', 'ry02', '2025-12-12 09:30', 0)
insert into sj_fybj_yzjl_hyjc_mx (yhid, sjid, hyid, jzid, yzid, dwid, xmmc, ywsx, jg, pj, dw, ckbz, xh, zt) values ('yh01', 'yzmx11', 'yzhy11', 'yzjz02', 'yz005', 'dw01', N'血红蛋白', 'HGB', '98', N'↓', 'g/L', '110-150', 1, 0)
insert into sj_fybj_yzjl_hyjc_mx (yhid, sjid, hyid, jzid, yzid, dwid, xmmc, ywsx, jg, pj, dw, ckbz, xh, zt) values ('yh01', 'yzmx12', 'yzhy11', 'yzjz02', 'yz005', 'dw01', N'白细胞', 'WBC', '6.2', '', '10^9/L', '3.5-9.5', 2, 0)
-- yzjz01 的外院报告
insert into sj_fybj_jzjl_wybg (yhid, sjid, jzid, daid, grid, dwid, bglx, bgmc, bgjg, bgurl, scrq, scys, scysid, scyy, scyyid, zt)
values ('yh01', 'yzwb01', 'yzjz01', 'yzycf01', 'yzgr01', 'dw01', N'影像', N'外院胎儿系统超声', N'未见明显结构异常', 'http://127.0.0.1:8080/Photo/WYBG/yzwb01.png', '2025-12-10 09:35', N'张医生', 'ry01', N'妇幼保健院', 'dw01', 0)
GO

-- yzjz01 的处方: 一张处方两种药
insert into sj_fybj_yzjl_cfd (yhid, cfid, jzid, cfdh, cflx, zd, cfys, cfrq, zt) values ('yh01', 'yzcf01', 'yzjz01', 'CF2512100001', N'普通', N'妊娠期贫血', N'张医生', '2025-12-10 09:50', 0)
insert into sj_fybj_yzjl_cfd_mx (yhid, sjid, cfid, yplx, ypmc, gg, sl, dw, yfyl) values ('yh01', 'yzcfmx01', 'yzcf01', N'西药', N'多糖铁复合物胶囊', N'150mg*10粒', 2, N'盒', N'口服 150mg 每日一次')
insert into sj_fybj_yzjl_cfd_mx (yhid, sjid, cfid, yplx, ypmc, gg, sl, dw, yfyl) values ('yh01', 'yzcfmx02', 'yzcf01', N'西药', N'叶酸片', N'0.4mg*31片', 1, N'盒', N'口服 0.4mg 每日一次')
GO

-- 门诊病历打印 ------------------------------------------------------------------------------------------------------
-- 孕产史: 同一人的其他孕产妇档案及其住院、分娩
create view vw_mzbl_jbzl_ycs_sc as
select jbzl.yhid, jbzl.grid, jbzl.ycfid, jbzl.ycfbh, jbzl.jdrq, jbzl.mcyj, rydj.ckid, fmdj.fmsj, fmdj.fmyz, fmdj.fmfs, fmdj.jsyy
from sj_ycf_jbzl jbzl
left join sj_ycf_ck_rydj rydj on rydj.daid = jbzl.ycfid and rydj.yhid = jbzl.yhid and rydj.zt = 0
left join sj_ycf_ck_fmdj fmdj on fmdj.ckid = rydj.ckid and fmdj.yhid = rydj.yhid
where jbzl.zt = 0
GO
-- 高危评估: 档案的高危因素(ys 为其颜色)
create view vw_mzbl_fxpg_sc as
select gwycf.yhid, gwycf.ycfid, gwys.fxrq, gwys.fxyz, gwys.gwlb as ys, gwys.zdys, gwys.gwys as xh
from sj_ycf_gwycf_gwys gwys inner join sj_ycf_gwycf gwycf on gwys.gwycfid = gwycf.gwycfid and gwys.yhid = gwycf.yhid
where gwys.zt = 0 and gwycf.zt = 0
GO
-- 门诊病历的一个部分: @id 为档案 ycfid (mzys_fzjl 为就诊 jzid, ckbl_fmdj 为住院 ckid)
create procedure proc_print_mzbl_sc @yhid varchar(50), @id varchar(50), @type varchar(50) as
if @type = 'mzbl_dasy'
begin
    select ycfbh, kh, jdrq, jdyy, jdys, jdyz, mcyj, ycq from sj_ycf_jbzl where yhid = @yhid and ycfid = @id
end
else if @type = 'mzbl_jbzl'
begin
    select jbzl.ycfid, jbzl.xm, jbzl.csrq, jbzl.nl, jbzl.mz, jbzl.whcd, jbzl.zy, jbzl.gzdw, jbzl.hkdz_dqfhmc, jbzl.jtzz_dqfhmc, jbzl.jtzz_mx,
        jbzl.yc, jbzl.cc, jbzl.mcyj, jbzl.ycq, jbqk.ar_xm, jbqk.ar_nl, jbqk.ar_lxdh
    from sj_ycf_jbzl jbzl left join sj_ycf_jbqk jbqk on jbqk.ycfid = jbzl.ycfid and jbqk.yhid = jbzl.yhid
    where jbzl.yhid = @yhid and jbzl.ycfid = @id
end
else if @type = 'mzbl_fzjl'
begin
    select sjid, jcrq, yz, zs, yszd, zdys, yyrq from sj_ycf_cqjc where yhid = @yhid and ycfid = @id and zt = 0 order by jcrq
end
else if @type = 'mzys_fzjl'
begin
    select jzid, jzrq, jzys, jzksmc, zssm, bssm, cbzd, zdjl from sj_fybj_jzjl where yhid = @yhid and jzid = @id
end
else if @type = 'mzbl_fxpg'
begin
    select distinct convert(varchar(10), gwys.fxrq, 23) as fxrq
    from sj_ycf_gwycf_gwys gwys inner join sj_ycf_gwycf gwycf on gwys.gwycfid = gwycf.gwycfid and gwys.yhid = gwycf.yhid
    where gwycf.yhid = @yhid and gwycf.ycfid = @id and gwys.zt = 0 and gwycf.zt = 0
    order by fxrq
end
else if @type = 'mzbl_fxgz'
begin
    select top 1 gwys.gwys
    from sj_ycf_gwycf_gwys gwys inner join sj_ycf_gwycf gwycf on gwys.gwycfid = gwycf.gwycfid and gwys.yhid = gwycf.yhid
    where gwycf.yhid = @yhid and gwycf.ycfid = @id and gwys.zt = 0 and gwycf.zt = 0
    order by gwys.fxrq desc
end
else if @type = 'ckbl_fmdj'
begin
    select fmdj.ckid, fmdj.jsys, fmdj.zdys, grxx.xm, rydj.ry_zyh, rydj.ry_bch, fmdj.fmfs, fmdj.fmsj, fmdj.ysqk_q, fmdj.ysqk_q_liang,
        grxx.ycs_yc, grxx.ycs_cc, fmdj.ts,
        (select top 1 g.gwys from sj_ycf_gwycf_gwys g inner join sj_ycf_gwycf w on g.gwycfid = w.gwycfid and g.yhid = w.yhid
         where w.ycfid = rydj.daid and g.zt = 0 order by g.fxrq desc) as gwys
    from sj_ycf_ck_fmdj fmdj
    inner join sj_ycf_ck_rydj rydj on rydj.ckid = fmdj.ckid and rydj.yhid = fmdj.yhid
    left join sj_fybj_grxx grxx on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid
    where fmdj.yhid = @yhid and fmdj.ckid = @id
end
else if @type = 'jkda_ycf_fzjl'
begin
    select * from (select row_number() over (order by jcrq) as cs, sjid, jcrq, yz, zs, yszd, zdys, yyrq
        from sj_ycf_cqjc where yhid = @yhid and ycfid = @id and zt = 0) t where cs = 2;
    select * from (select row_number() over (order by jcrq) as cs, sjid, jcrq, yz, zs, yszd, zdys, yyrq
        from sj_ycf_cqjc where yhid = @yhid and ycfid = @id and zt = 0) t where cs = 3;
    select * from (select row_number() over (order by jcrq) as cs, sjid, jcrq, yz, zs, yszd, zdys, yyrq
        from sj_ycf_cqjc where yhid = @yhid and ycfid = @id and zt = 0) t where cs = 4;
    select * from (select row_number() over (order by jcrq) as cs, sjid, jcrq, yz, zs, yszd, zdys, yyrq
        from sj_ycf_cqjc where yhid = @yhid and ycfid = @id and zt = 0) t where cs = 5
end
GO

-- 门诊部(单位编号含51, 可打印门诊病历)及其操作员 czy71, 所在地区青秀区(其县名)
insert into dm_xtgl_dwdm (dwid, yhid, mc, dqid, dz, lxdh) values ('dw5101', 'yh01', N'妇幼保健院门诊部', '450103', N'青秀区民族大道1号', '0771-5550001')
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm) values ('ry71', 'yh01', 'dw5101', 'ks01', N'赵医生')
insert into dm_xtgl_qxgl_czy (czyid, yhid, dwid, ryid, czyjb) values ('czy71', 'yh01', 'dw5101', 'ry71', 1)
insert into dm_xtgl_xzdq (yhid, dqid, arrdqid, dqmc, dqfhmc, xzjb) select 'yh01', '450103', '450000,450100,450103', N'青秀区', N'广西壮族自治区南宁市青秀区', 3
where not exists (select 1 from dm_xtgl_xzdq where yhid = 'yh01' and dqid = '450103')
update dm_xtgl_xzdq set xian = N'青秀区' where yhid = 'yh01' and dqid = '450103'
GO
-- 王丽的产检(三次)、胎儿情况, 高危专案及两次评估的因素, 基本情况, 建档签名
insert into sj_ycf_cqjc (yhid, sjid, ycfid, jcrq, yz, yz2, zs, yszd, zdys, zdysid, yyrq, dwid, zt) values ('yh01', 'yzcj01', 'yzycf01', '2025-08-10 09:00', '10', 10, N'无不适', N'宫内早孕', N'张医生', 'ry01', '2025-09-07', 'dw01', 0)
insert into sj_ycf_cqjc (yhid, sjid, ycfid, jcrq, yz, yz2, zs, yszd, zdys, zdysid, yyrq, dwid, zt) values ('yh01', 'yzcj02', 'yzycf01', '2025-09-07 09:00', '14', 14, N'无不适', N'宫内孕14周', N'张医生', 'ry01', '2025-10-19', 'dw01', 0)
insert into sj_ycf_cqjc (yhid, sjid, ycfid, jcrq, yz, yz2, zs, yszd, zdys, zdysid, yyrq, dwid, zt) values ('yh01', 'yzcj03', 'yzycf01', '2025-10-19 09:00', '20', 20, N'偶有头晕', N'宫内孕20周, 轻度贫血', N'张医生', 'ry01', '2025-12-10', 'dw01', 0)
insert into sj_ycf_cqjc_teqk (yhid, sjid, dyb, dybid, ycfid, tfw, tx, dwid, zt) values ('yh01', 'yzte03', 'sj_ycf_cqjc', 'yzcj03', 'yzycf01', N'头位', '148', 'dw01', 0)
insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, gwjb, topcolor, gwjdrq, gwjdys, gwjdysid, gwjdyy, gwjdyyid, gwjdyz, yzdw, dwid, gldwid, gldwmc, gwqz, gwja, gwzg, zt)
values ('yh01', 'yzgw01', 'yzycf01', N'贫血', 'orange', '2025-10-19 09:30', N'张医生', 'ry01', N'妇幼保健院', 'dw01', '20', N'周', 'dw01', 'dw01', N'妇幼保健院', 0, 0, 0, 0)
insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, fxrq, fxyz, fxyzdw, gwys, gwlb, ysdm, zdys, zdysid, zg, dwid, zt) values ('yh01', 'yzgy01', 'yzgw01', '2025-10-19 09:30', '20', N'周', N'轻度贫血(血红蛋白100-109g/L)', 'yellow', N'贫血', N'张医生', 'ry01', 0, 'dw01', 0)
insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, fxrq, fxyz, fxyzdw, gwys, gwlb, ysdm, zdys, zdysid, zg, dwid, zt) values ('yh01', 'yzgy02', 'yzgw01', '2025-12-12 08:30', '27+5', N'周', N'中度贫血(血红蛋白70-99g/L)', 'orange', N'贫血', N'张医生', 'ry01', 0, 'dw01', 0)
insert into sj_ycf_jbqk (yhid, ycfid, ar_xm, ar_nl, ar_lxdh) values ('yh01', 'yzycf01', N'李强', 33, '13800000002')
insert into sj_sign_img (yhid, sjid, daid, dyb, dybid, fwdm, txsm, fwrq, cjr, last_modified) values ('yh01', 'yzqm01', 'yzycf01', 'sj_ycf_jbzl', 'yzycf01', 'mzbl_jbzl', 'http://127.0.0.1:8080/Photo/SIGN/yzqm01.png', '2025-07-20', N'张医生', '2025-07-20 10:00')
GO
-- 王丽的上一次妊娠(2022): 档案、住院、分娩、产程、新生儿及其 Apgar 评分
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, csrq, nl, sfz_hm, ycfbh, mcyj, jdrq, dwid, ckdj, ckdj_fmrq, ja, zt)
values ('yh01', 'yzycf00', 'yzgr01', N'王丽', '1995-03-08', 27, '450103199503081526', 'YCF2022001', '2022-01-10', '2022-03-01', 'dw01', 1, '2022-10-15 10:20', 1, 0)
insert into sj_ycf_ck_rydj (yhid, ckid, grid, daid, dyb, dybid, ry_zyh, ry_bch, ry_bfh, ryrq, fmdj, fmrq, cy, dwid, zt)
values ('yh01', 'yzck00', 'yzgr01', 'yzycf00', 'sj_ycf_jbzl', 'yzycf00', 'Z2022088', '6', '2', '2022-10-14 20:00', 1, '2022-10-15 10:20', 1, 'dw01', 0)
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, fmsj, fmyz, fmyz2, fmfs, jsys, jsysid, jsyy, zdys, ysqk_q, ysqk_q_liang, ts, dwid, zt)
values ('yh01', 'yzck00', 'yzgr01', '2022-10-15 10:20', '39+5', 39, N'阴道自然分娩(会阴未切)', N'张医生', 'ry01', N'妇幼保健院', N'张医生', N'清', 300, N'单胎', 'dw01', 0)
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, ccmc, kssj, tm, tm_pmsj, tm_pmfs, dwid, zt) values ('yh01', 'yzcc01', 'yzck00', 'yzgr01', N'第一产程', '2022-10-15 02:00', N'已破', '2022-10-15 06:30', N'自破', 'dw01', 0)
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, ccmc, kssj, dwid, zt) values ('yh01', 'yzcc02', 'yzck00', 'yzgr01', N'第二产程', '2022-10-15 09:30', 'dw01', 0)
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, ccmc, kssj, dwid, zt) values ('yh01', 'yzcc03', 'yzck00', 'yzgr01', N'第三产程', '2022-10-15 10:20', 'dw01', 0)
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, ccmc, kssj, dwid, zt) values ('yh01', 'yzcc04', 'yzck00', 'yzgr01', N'第四产程', '2022-10-15 10:30', 'dw01', 0)
insert into sj_ycf_ck_ccjl (yhid, ccid, ckid, grid, ccmc, kssj, dwid, zt) values ('yh01', 'yzcc05', 'yzck00', 'yzgr01', N'第四产程', '2022-10-15 12:30', 'dw01', 0)
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, tz, csjj, cssj, tc, aspf_1, aspf_5, zt) values ('yh01', 'yzet00', 'yzck00', N'王丽之子', N'男', 3300, N'存活', '2022-10-15 10:20', '1', '9', '10', 0)
insert into sj_ycf_ck_xsedj_aspf (yhid, sjid, etid, pfsd, pfsj, zf) values ('yh01', 'yzas01', 'yzet00', N'1分钟', '2022-10-15 10:21', 9)
insert into sj_ycf_ck_xsedj_aspf (yhid, sjid, etid, pfsd, pfsj, zf) values ('yh01', 'yzas02', 'yzet00', N'5分钟', '2022-10-15 10:25', 10)
GO
