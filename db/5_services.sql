-- 服务台: 外院报告单、诊疗预约、科室预约、线上预约事务、满意度调查、胎儿监护、免费服务、孕期管理查询
-- 视图、过程、配置表和起始数据

-- 满意度调查待评价: 调查连同就诊记录(医院、卡号)和个人的姓名、身份证号
create view vw_fybj_jzjl_myddc as
select myddc.*, jzjl.jzyyid, jzjl.jzyy, jzjl.jzkh, jzjl.jzrq, jzjl.jzksmc, jzjl.jzys, grxx.xm, grxx.sfz_hm
from sj_fybj_myddc myddc
inner join sj_fybj_jzjl jzjl on myddc.dybid = jzjl.jzid and myddc.yhid = jzjl.yhid
left join sj_fybj_grxx grxx on myddc.grid = grxx.grid and myddc.yhid = grxx.yhid
where myddc.zt = 0 and myddc.dyb = 'sj_fybj_jzjl'
GO
-- 孕期管理: 孕产妇档案(jd=0 为尚未建档的孕情登记, 其 jdyyid 为意向建档医院), 登记日期即 jdrq,
-- 高危孕情 gwycf, 管理结束即结案 ja, 管理终止取自高危管理台账; 归属地单位按户口地(hkdz)或现住地(jtzz)管理
create view vw_yqgl_jbzl as
select jbzl.yhid, jbzl.ycfid, jbzl.xm, jbzl.sfz_hm, jbzl.kh, jbzl.lxdh, jbzl.nl, jbzl.mcyj,
    jbzl.hkdz_dqid, jbzl.hkdz_dqfhmc, jbzl.jtzz_dqid, jbzl.jtzz_dqfhmc,
    jbzl.gwycf as gwyq, cast(isnull(tz.gl_zz, 0) as bit) as gl_zz, jbzl.ja as glzt, jbzl.jd,
    jbzl.dwid as djjgid, jbzl.jdrq as djrq, jbzl.jdyyid as yxjdyyid,
    case when jbzl.jd = 1 then jbzl.jdyyid end as jdyyid, jbzl.jdyy,
    jbzl.gsdwid as glzt_dwid, case when jbzl.gsd_dqid = jbzl.hkdz_dqid then 'hkdz' else 'jtzz' end as gllx
from sj_ycf_jbzl jbzl
left join sj_ycf_gwycf_gltz tz on tz.ycfid = jbzl.ycfid and tz.yhid = jbzl.yhid and tz.zt = 0
where jbzl.zt = 0
GO
-- 胎儿监护: 监护记录连同孕产妇的姓名、卡号、身份证号、年龄
create view vw_ycf_tejh as
select tejh.*, jbzl.xm, jbzl.kh, jbzl.sfz_hm, jbzl.nl
from sj_ycf_tejh tejh
left join sj_ycf_jbzl jbzl on tejh.ycfid = jbzl.ycfid and tejh.yhid = jbzl.yhid
where tejh.zt = 0
GO
-- 新生儿登记连同母亲的档案(入院登记的 daid)和接生医院(分娩登记)
create view vw_ycf_ck_xsedj as
select xsedj.*, rydj.daid as ycfid, fmdj.jsyyid, fmdj.jsyy, fmdj.fmsj
from sj_ycf_ck_xsedj xsedj
inner join sj_ycf_ck_rydj rydj on xsedj.ckid = rydj.ckid and xsedj.yhid = rydj.yhid
left join sj_ycf_ck_fmdj fmdj on xsedj.ckid = fmdj.ckid and xsedj.yhid = fmdj.yhid
where xsedj.zt = 0
GO
-- 购买式服务台账: 享受记录连同孕产妇档案和服务项目(次数 cs、标准金额 bzje、辅助检查 fzjc)
create view vw_fybj_gmsfwtz as
select gmsfw.*, jbzl.xm, jbzl.sfz_hm, jbzl.lxdh, jbzl.nl, jbzl.mcyj, jbzl.ckdj_fmrq as fmrq,
    jbzl.hkdz_dqid, jbzl.hkdz_dqfhmc, jbzl.jtzz_dqid, jbzl.jtzz_dqfhmc, xm.mc, xm.cs, xm.bzje, xm.fzjc
from sj_fybj_gmsfw gmsfw
inner join sj_ycf_jbzl jbzl on gmsfw.daid = jbzl.ycfid and gmsfw.yhid = jbzl.yhid
left join dm_fybj_gmsfwxm xm on gmsfw.dm = xm.dm and gmsfw.yhid = xm.yhid
GO
-- 预约清单: 单位 dwid 按预约分类 yyfl、时段 sd 配置的、覆盖孕周 yz 的预约医嘱(key 为 temp_医嘱id, 尚未保存)
create procedure proc_pub_yysdqd @yyfl nvarchar(50), @dwid varchar(50), @yz varchar(20), @sd nvarchar(20) as
select 'temp_' + qd.yzid as [key], qd.bzsm, yzdm.yzid, yzdm.mc, yzdm.yzfl, yzdm.jcdd, yzdm.dwid
from dm_xtgl_yysdqd qd inner join dm_xtgl_yzdm yzdm on qd.yzid = yzdm.yzid and qd.dwid = yzdm.dwid and qd.yhid = yzdm.yhid
where qd.dwid = @dwid and qd.yyfl = @yyfl and qd.sd = @sd and cast(@yz as int) between qd.kssd and qd.jssd and yzdm.zt = 0
order by qd.kssd, yzdm.yzid
GO
-- 本次服务可享受的免费服务项目: 县 dqid 本年模块 mkid 的项目中, 指定 fwdm 的一项, 或时段(单位 dw: 周/天)覆盖 value 的各项
create procedure proc_xtgl_gmsfw @value varchar(20), @dw nvarchar(20), @dwid varchar(50), @yhid varchar(50), @dqid varchar(50), @mkid varchar(50), @fwdm varchar(50) as
select dm, mc, fwdm, dm_f, dqid, nf, mkid, cs, bzje, fzjc
from dm_fybj_gmsfwxm
where yhid = @yhid and dqid = @dqid and mkid = @mkid and nf = year(getdate()) and dm_f <> '-1'
    and ((@fwdm = '' and sddw = @dw and cast(@value as int) between kssd and jssd) or fwdm = @fwdm)
order by dm
GO
-- 县级台账的免费项目列: 县 dqid 年份 nf 模块 mkid 的各服务项目
create procedure proc_xtgl_gmsfwtzfl @yhid varchar(50), @dqid varchar(50), @mkid varchar(50), @nf varchar(20) as
select mc as fwmc, dm as keyIndex, fwdm
from dm_fybj_gmsfwxm
where yhid = @yhid and dqid = @dqid and mkid = @mkid and nf = cast(@nf as int) and dm_f <> '-1'
order by dm_f, dm
GO
-- 月报表的服务行: 县 dqid 年份 nf 模块 mkid 的服务项目(辅助检查项目只随主项目的检查单 jcd_keywords 计数)
create procedure proc_xtgl_gmsfwybb @yhid varchar(50), @dqid varchar(50), @mkid varchar(50), @nf varchar(20) as
select mc as fwmc, fwdm, jcd_keywords, bzje, jcd
from dm_fybj_gmsfwxm
where yhid = @yhid and dqid = @dqid and mkid = @mkid and nf = cast(@nf as int) and dm_f <> '-1' and fzjc = 0
order by dm_f, dm
GO
-- 胎监统计: 单位 dwid 在 [kssj, jssj) 开始的监护, 按日(type 为 day)或按监护类型(app 远程/mz 门诊/zy 住院)分组 mc, 计人次、人数和各 NST 类型
create procedure proc_ycf_tejh_tjfx @type varchar(20), @dwid varchar(50), @kssj varchar(30), @jssj varchar(30) as
select case when @type = 'day' then convert(varchar(10), kssj, 23) else dataType end as mc, count(*) as rc, count(distinct ycfid) as rs,
    sum(case when nst_lx = '无反应型' then 1 else 0 end) as wfy_rc, sum(case when nst_lx = '可疑型' then 1 else 0 end) as ky_rc,
    sum(case when nst_lx = '反应型' then 1 else 0 end) as yfy_rc
from sj_ycf_tejh where zt = 0 and dwid = @dwid and kssj >= @kssj and kssj < @jssj
group by case when @type = 'day' then convert(varchar(10), kssj, 23) else dataType end order by mc
GO
-- 胎监中心: 单位 dwid 在 [rq1, rq2) 开始的监护; linechart 按月的人次、人数(孕中期 14-27 周, 孕晚期 28 周起),
-- tzxxdata 异常结果(无反应型、可疑型)和操作员 ryid 未读的通知, 其他为监护列表
create procedure proc_ycf_tejhzx @type varchar(20), @dwid varchar(50), @rq1 varchar(30), @rq2 varchar(30), @ryid varchar(50) as
if @type = 'linechart'
begin
    select month(tejh.kssj) as yf,
        sum(case when tejh.dataType = 'app' then 1 else 0 end) as app_rc, sum(case when tejh.dataType = 'mz' then 1 else 0 end) as mz_rc,
        sum(case when tejh.dataType = 'zy' then 1 else 0 end) as zy_rc, sum(case when tejh.nst_lx = '无反应型' then 1 else 0 end) as wfy_rc,
        sum(case when tejh.nst_lx = '可疑型' then 1 else 0 end) as ky_rc, sum(case when tejh.nst_lx = '反应型' then 1 else 0 end) as yfy_rc,
        count(distinct case when tejh.dataType = 'app' then tejh.ycfid end) as app_rs, count(distinct case when tejh.dataType = 'mz' then tejh.ycfid end) as mz_rs,
        count(distinct case when tejh.dataType = 'zy' then tejh.ycfid end) as zy_rs, count(distinct case when tejh.nst_lx = '无反应型' then tejh.ycfid end) as wfy_rs,
        count(distinct case when tejh.nst_lx = '可疑型' then tejh.ycfid end) as ky_rs, count(distinct case when tejh.nst_lx = '反应型' then tejh.ycfid end) as yfy_rs,
        count(distinct case when datediff(day, jbzl.mcyj, tejh.kssj) >= 196 then tejh.ycfid end) as ywq_rs,
        count(distinct case when datediff(day, jbzl.mcyj, tejh.kssj) between 98 and 195 then tejh.ycfid end) as yzq_rs
    from sj_ycf_tejh tejh left join sj_ycf_jbzl jbzl on tejh.ycfid = jbzl.ycfid and tejh.yhid = jbzl.yhid
    where tejh.zt = 0 and tejh.dwid = @dwid and tejh.kssj >= @rq1 and (@rq2 = '' or tejh.kssj < @rq2)
    group by month(tejh.kssj) order by yf;
end
else if @type = 'tzxxdata'
begin
    select tjid, ycfid, xm, kh, kssj, nst_pf, nst_lx from vw_ycf_tejh
    where dwid = @dwid and nst_lx in ('无反应型', '可疑型') and kssj >= @rq1 and (@rq2 = '' or kssj < @rq2) order by kssj desc;
    select tzid, bt, nr, fsr, fsrq from vw_fybj_tzxx where ryid = @ryid and yd = 0 order by fsrq desc;
end
else
begin
    select tjid, ycfid, xm, kh, dataType, kssj, jssj, nst_pf, nst_lx from vw_ycf_tejh
    where dwid = @dwid and kssj >= @rq1 and (@rq2 = '' or kssj < @rq2) order by kssj desc;
end
GO
-- 预约时段清单: 单位按预约分类 yyfl、时段 sd(孕) 及其起止(周)配置的预约医嘱
create table dm_xtgl_yysdqd (
    yhid varchar(50) not null,
    sjid varchar(50) not null,
    dwid varchar(50) not null,
    yyfl nvarchar(50),
    sd nvarchar(20),
    kssd int,
    jssd int,
    yzid varchar(50),
    bzsm nvarchar(200),
    primary key (yhid, sjid)
)
GO

-- 起始数据 --
-- 参数 109047: 购买式服务按县级(4)地区配置
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) values ('yh01', 'dw01', '109047', N'购买式服务配置地区级别', '4')
-- 地区
insert into dm_xtgl_xzdq (yhid, dqid, arrdqid, dqfhmc, dqmc, xzjb) select 'yh01', '450000', '450000', N'广西壮族自治区', N'广西壮族自治区', 1 where not exists (select 1 from dm_xtgl_xzdq where yhid='yh01' and dqid='450000')
insert into dm_xtgl_xzdq (yhid, dqid, arrdqid, dqfhmc, dqmc, xzjb) select 'yh01', '450100', '450000,450100', N'广西壮族自治区南宁市', N'南宁市', 2 where not exists (select 1 from dm_xtgl_xzdq where yhid='yh01' and dqid='450100')
insert into dm_xtgl_xzdq (yhid, dqid, arrdqid, dqfhmc, dqmc, xzjb) select 'yh01', '450103', '450000,450100,450103', N'广西壮族自治区南宁市青秀区', N'青秀区', 3 where not exists (select 1 from dm_xtgl_xzdq where yhid='yh01' and dqid='450103')
insert into dm_xtgl_xzdq (yhid, dqid, arrdqid, dqfhmc, dqmc, xzjb) select 'yh01', '450102', '450000,450100,450102', N'广西壮族自治区南宁市兴宁区', N'兴宁区', 3 where not exists (select 1 from dm_xtgl_xzdq where yhid='yh01' and dqid='450102')
-- 操作员: czy51 孙医生为乡级(5), 级别低于 109047; czy52 陈医生为县级(4), 审核统计本县的购买式服务
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm) values ('ry51', 'yh01', 'dw01', 'ks01', N'孙医生')
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm) values ('ry52', 'yh01', 'dw01', 'ks01', N'陈医生')
insert into dm_xtgl_qxgl_czy (czyid, yhid, dwid, ryid, czyjb) values ('czy51', 'yh01', 'dw01', 'ry51', 5)
insert into dm_xtgl_qxgl_czy (czyid, yhid, dwid, ryid, czyjb) values ('czy52', 'yh01', 'dw01', 'ry52', 4)
-- 权限
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_fybj_jzjl_wybg', 'add')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_fybj_jzjl_wybg', 'delete')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_fybj_yytz', 'add')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_fybj_yytz', 'edit')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_fybj_gmsfw', 'browse')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_fybj_gmsfw', 'total')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy01', 'sj_fybj_gmsfw', 'permit')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy02', 'sj_fybj_jzjl_wybg', 'add')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy02', 'sj_fybj_yytz', 'add')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy02', 'sj_fybj_yytz', 'edit')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy51', 'sj_fybj_gmsfw', 'total')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy52', 'sj_fybj_gmsfw', 'browse')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy52', 'sj_fybj_gmsfw', 'total')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy52', 'sj_fybj_gmsfw', 'permit')
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) values ('czy51', 'sj_fybj_gmsfw', 'permit')
-- 孕产妇: ycf51 王芳(已建档, 高危, 已分娩), ycf52 刘丽(孕情登记, 未建档, 意向 dw01)
insert into sj_fybj_grxx (yhid, grid, xm, sfz_hm, csrq, xb, dwid, zt) values ('yh01', 'gr51', N'王芳', '450102199503150021', '1995-03-15', N'女', 'dw01', 0)
insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, sfz_hm, kh, lxdh, nl, csrq, mcyj, hkdz_dqid, hkdz_dqfhmc, jtzz_dqid, jtzz_dqfhmc, gsd_dqid, gsdwid,
    gwycf, ja, jd, jdrq, jdyy, jdyyid, dwid, ckdj, ckdj_fmrq, zt)
    values ('yh01', 'ycf51', 'gr51', N'王芳', '450102199503150021', 'K51', '13800000051', 30, '1995-03-15', dateadd(day, -180, getdate()), '450102', N'广西壮族自治区南宁市兴宁区', '450102', N'广西壮族自治区南宁市兴宁区', '450102', 'dw01',
    1, 0, 1, dateadd(day, -100, getdate()), N'妇幼保健院', 'dw01', 'dw01', 1, dateadd(day, -40, getdate()), 0)
insert into sj_ycf_jbzl (yhid, ycfid, xm, sfz_hm, lxdh, nl, mcyj, hkdz_dqid, hkdz_dqfhmc, jtzz_dqid, jtzz_dqfhmc, gsd_dqid, gsdwid, gwycf, ja, jd, jdrq, jdyyid, dwid, ckdj, zt)
    values ('yh01', 'ycf52', N'刘丽', '450102199808080042', '13800000052', 27, dateadd(day, -60, getdate()), '450102', N'广西壮族自治区南宁市兴宁区', '450103', N'广西壮族自治区南宁市青秀区', '450103', 'dw01',
    0, 0, 0, dateadd(day, -10, getdate()), 'dw01', 'dw01', 0, 0)
-- 就诊: 王芳 jz51, 刘丽 jz52, 诊断医生张医生(ry01)
insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, mkid, jzkh, jzrq, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid, zdys, zdysid, zt)
    values ('yh01', 'jz51', 'gr51', 'ycf51', 'dw01', '204', 'K51', dateadd(day, -1, getdate()), N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 0)
insert into sj_fybj_jzjl (yhid, jzid, daid, dwid, mkid, jzrq, jzyy, jzyyid, jzksid, jzksmc, jzys, jzysid, zdys, zdysid, zt)
    values ('yh01', 'jz52', 'ycf52', 'dw01', '204', dateadd(day, -1, getdate()), N'妇幼保健院', 'dw01', 'ks01', N'产科', N'张医生', 'ry01', N'张医生', 'ry01', 0)
-- 王芳下次产检的预约通知 yy51(预约 B超、血常规)
insert into sj_fybj_yytz (yhid, yyid, dyb, dybid, yyfl, daid, yd, gb, send, gq, dwid, yyrq, yyrq_sj, yyrq_xqi, yyrq_sd, yyrq_sd_value, yyrq_sd_unit, xxtx, zt, last_modified)
    values ('yh01', 'yy51', 'sj_fybj_jzjl', 'jz51', N'产前检查', 'ycf51', 0, 0, 0, 0, 'dw01', dateadd(day, 14, getdate()), N'上午', 1, N'孕', '28', N'周', 1, 0, getdate())
insert into sj_fybj_yytz_yyqd (yhid, sjid, yyid, yzid, bzsm, dwid, zt) values ('yh01', 'yq51', 'yy51', 'yz51', N'空腹', 'dw01', 0)
insert into sj_fybj_yytz_yyqd (yhid, sjid, yyid, yzid, bzsm, dwid, zt) values ('yh01', 'yq52', 'yy51', 'yz52', '', 'dw01', 0)
-- 满意度调查: pj51、pj53 待评价, pj52 已评价
insert into sj_fybj_myddc (yhid, pjid, grid, ywmk, dyb, dybid, qr, dwid, zt) values ('yh01', 'pj51', 'gr51', '204', 'sj_fybj_jzjl', 'jz51', 0, 'dw01', 0)
insert into sj_fybj_myddc (yhid, pjid, grid, ywmk, dyb, dybid, qr, qr_rq, qrrxm, jyhjpj, jzfwpj, zyfwpj, dwid, zt) values ('yh01', 'pj52', 'gr51', '204', 'sj_fybj_jzjl', 'jz50', 1, dateadd(day, -30, getdate()), N'就诊人', 5, 5, 5, 'dw01', 0)
insert into sj_fybj_myddc (yhid, pjid, grid, ywmk, dyb, dybid, qr, dwid, zt) values ('yh01', 'pj53', 'gr51', '204', 'sj_fybj_jzjl', 'jz49', 0, 'dw01', 0)
-- 外院报告单(他院上传的 wb52)
insert into sj_fybj_jzjl_wybg (yhid, sjid, jzid, grid, daid, bgmc, bglx, bgjg, bgurl, scys, scyy, scyyid, scrq, dwid, zt)
    values ('yh01', 'wb52', 'jz51', 'gr51', 'ycf51', N'甲状腺功能', N'化验', N'正常', 'http://127.0.0.1/Photo/wybg/wb52.png', N'赵医生', N'人民医院', 'dw02', dateadd(day, -20, getdate()), 'dw02', 0)
-- 医嘱代码与孕期预约清单: 孕 12-27 周预约 B超、血常规
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, jcdd, zt) values ('yh01', 'yz51', 'dw01', N'B超', N'影像', N'二楼超声室', 0)
insert into dm_xtgl_yzdm (yhid, yzid, dwid, mc, yzfl, jcdd, zt) values ('yh01', 'yz52', 'dw01', N'血常规', N'化验', N'一楼检验科', 0)
insert into dm_xtgl_yysdqd (yhid, sjid, dwid, yyfl, sd, kssd, jssd, yzid, bzsm) values ('yh01', 'qd51', 'dw01', N'产前检查', N'孕', 12, 27, 'yz51', N'空腹')
insert into dm_xtgl_yysdqd (yhid, sjid, dwid, yyfl, sd, kssd, jssd, yzid, bzsm) values ('yh01', 'qd52', 'dw01', N'产前检查', N'孕', 12, 40, 'yz52', '')
-- 科室预约: 产科(ks01)全时段接诊, 项目 B超检查
insert into dm_xtgl_dwdm_bmks_yy (yhid, ksid, dwid, jzsd, am, am_kssj, am_zzsj, pm, pm_kssj, pm_zzsj) values ('yh01', 'ks01', 'dw01', N'全时段', N'上午', '08:00', '12:00', N'下午', '14:30', '17:30')
insert into dm_xtgl_dwdm_bmks_yy_mx (yhid, xmid, ksid, jcxm, jcsm, am_rs, pm_rs) values ('yh01', 'xm51', 'ks01', N'B超检查', N'需憋尿', 20, 10)
-- 线上建档申请: sw51 已建档(qr_dybid), sw52 待处理
insert into sj_fybj_yysw_wcbj (yhid, swid, dwid, jdyyid, lxr_xm, mcyj, qr, qr_dyb, qr_dybid, zt, last_modified) values ('yh01', 'sw51', 'dw01', 'dw01', N'王芳', dateadd(day, -180, getdate()), 1, 'sj_ycf_jbzl', 'ycf51', 0, dateadd(day, -100, getdate()))
insert into sj_fybj_yysw_wcbj (yhid, swid, dwid, jdyyid, lxr_xm, mcyj, qr, zt, last_modified) values ('yh01', 'sw52', 'dw01', 'dw01', N'刘丽', dateadd(day, -60, getdate()), 0, 0, dateadd(day, -2, getdate()))
-- 王芳住院分娩(ck51), 新生儿 et51 及其出生证明签发
insert into sj_ycf_ck_rydj (yhid, ckid, daid, grid, dwid, ryrq, zt) values ('yh01', 'ck51', 'ycf51', 'gr51', 'dw01', dateadd(day, -42, getdate()), 0)
insert into sj_ycf_ck_fmdj (yhid, ckid, grid, dwid, fmsj, jsyy, jsyyid, zt) values ('yh01', 'ck51', 'gr51', 'dw01', dateadd(day, -40, getdate()), N'妇幼保健院', 'dw01', 0)
insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, cssj, tz, zt) values ('yh01', 'et51', 'ck51', N'王芳之子', N'男', dateadd(day, -40, getdate()), 3200, 0)
insert into sj_cszm_qf (yhid, qfid, zmid, etid, zmlx, tsqf, xm, xb, cssj, dwid, qfr, qfrq, zt) values ('yh01', 'qf51', 'zm51', 'et51', N'首次签发', 0, N'王芳之子', N'男', dateadd(day, -40, getdate()), 'dw01', N'张医生', dateadd(day, -38, getdate()), 0)
-- 胎儿监护 tj51: 王芳前天 9:00 起 25 分钟的门诊监护(未分析)
insert into sj_ycf_tejh (yhid, tjid, ycfid, dwid, dataType, kssj, jssj, nst, cst, zt, last_modified) values ('yh01', 'tj51', 'ycf51', 'dw01', 'mz', dateadd(second, 32400, convert(datetime, convert(date, dateadd(day, -2, getdate())))), dateadd(second, 33900, convert(datetime, convert(date, dateadd(day, -2, getdate())))), 0, 0, 0, dateadd(second, 33900, convert(datetime, convert(date, dateadd(day, -2, getdate())))))
insert into sj_ycf_tejh_mx (yhid, sjid, tjid, jlsj, fhr1, fhr1_state, toco, afm, hasAfm, hasValue, dwid, zt) values ('yh01', 'mx511', 'tj51', dateadd(second, 32400, convert(datetime, convert(date, dateadd(day, -2, getdate())))), 135, null, 10, 0, 0, 1, 'dw01', 0)
insert into sj_ycf_tejh_mx (yhid, sjid, tjid, jlsj, fhr1, fhr1_state, toco, afm, hasAfm, hasValue, dwid, zt) values ('yh01', 'mx512', 'tj51', dateadd(second, 32700, convert(datetime, convert(date, dateadd(day, -2, getdate())))), 140, N'↑', 12, 1, 1, 1, 'dw01', 0)
insert into sj_ycf_tejh_mx (yhid, sjid, tjid, jlsj, fhr1, fhr1_state, toco, afm, hasAfm, hasValue, dwid, zt) values ('yh01', 'mx513', 'tj51', dateadd(second, 32720, convert(datetime, convert(date, dateadd(day, -2, getdate())))), 158, N'↑', 15, 8, 0, 1, 'dw01', 0)
insert into sj_ycf_tejh_mx (yhid, sjid, tjid, jlsj, fhr1, fhr1_state, toco, afm, hasAfm, hasValue, dwid, zt) values ('yh01', 'mx514', 'tj51', dateadd(second, 32740, convert(datetime, convert(date, dateadd(day, -2, getdate())))), 137, N'↓', 11, 0, 0, 1, 'dw01', 0)
insert into sj_ycf_tejh_mx (yhid, sjid, tjid, jlsj, fhr1, fhr1_state, toco, afm, hasAfm, hasValue, dwid, zt) values ('yh01', 'mx515', 'tj51', dateadd(second, 33900, convert(datetime, convert(date, dateadd(day, -2, getdate())))), 130, N'↓', 10, 0, 0, 1, 'dw01', 0)
-- 购买式服务项目(县 450103, 本年, 孕产妇模块 204): 孕期服务(早孕建册、孕中期产检、叶酸), 产后服务(42天检查)
insert into dm_fybj_gmsfwxm (yhid, dm, mc, fwdm, dm_f, dqid, nf, mkid, cs, bzje, jcd, jcd_keywords, fzjc, sddw, kssd, jssd) values ('yh01', 'g51', N'孕期服务', null, '-1', '450103', year(getdate()), '204', 1, 0, 0, null, 0, null, null, null)
insert into dm_fybj_gmsfwxm (yhid, dm, mc, fwdm, dm_f, dqid, nf, mkid, cs, bzje, jcd, jcd_keywords, fzjc, sddw, kssd, jssd) values ('yh01', 'fw51', N'早孕建册', 'fnbj_jc_zyjc', 'g51', '450103', year(getdate()), '204', 1, 30, 1, 'fnbj_ys', 0, N'周', 0, 13)
insert into dm_fybj_gmsfwxm (yhid, dm, mc, fwdm, dm_f, dqid, nf, mkid, cs, bzje, jcd, jcd_keywords, fzjc, sddw, kssd, jssd) values ('yh01', 'fw52', N'孕中期产检', 'fnbj_jc_yzq', 'g51', '450103', year(getdate()), '204', 2, 50, 0, null, 0, N'周', 14, 27)
insert into dm_fybj_gmsfwxm (yhid, dm, mc, fwdm, dm_f, dqid, nf, mkid, cs, bzje, jcd, jcd_keywords, fzjc, sddw, kssd, jssd) values ('yh01', 'fw53', N'叶酸', 'fnbj_ys', 'g51', '450103', year(getdate()), '204', 3, 10, 0, null, 1, N'周', 0, 13)
insert into dm_fybj_gmsfwxm (yhid, dm, mc, fwdm, dm_f, dqid, nf, mkid, cs, bzje, jcd, jcd_keywords, fzjc, sddw, kssd, jssd) values ('yh01', 'g52', N'产后服务', null, '-1', '450103', year(getdate()), '204', 1, 0, 0, null, 0, null, null, null)
insert into dm_fybj_gmsfwxm (yhid, dm, mc, fwdm, dm_f, dqid, nf, mkid, cs, bzje, jcd, jcd_keywords, fzjc, sddw, kssd, jssd) values ('yh01', 'fw54', N'产后42天检查', 'fnbj_jc42_dj', 'g52', '450103', year(getdate()), '204', 1, 40, 0, null, 0, N'天', 28, 56)
-- 王芳享受的服务: 建档时早孕建册和叶酸(2次), 产后42天检查
insert into sj_fybj_gmsfw (yhid, sjid, daid, dqid, nf, dm, fwdm, dyb, dybid, fwjgid, fwjgmc, fwrid, fwr, fwrq, fwsd, fw_cs, tj)
    values ('yh01', 'gm51', 'ycf51', '450103', year(getdate()), 'fw51', 'fnbj_jc_zyjc', 'sj_ycf_jbzl', 'ycf51', 'dw01', N'妇幼保健院', 'ry01', N'张医生', dateadd(day, -100, getdate()), N'孕12周', 1, 0)
insert into sj_fybj_gmsfw (yhid, sjid, daid, dqid, nf, dm, fwdm, dyb, dybid, fwjgid, fwjgmc, fwrid, fwr, fwrq, fwsd, fw_cs, tj)
    values ('yh01', 'gm52', 'ycf51', '450103', year(getdate()), 'fw53', 'fnbj_ys', 'sj_ycf_jbzl', 'ycf51', 'dw01', N'妇幼保健院', 'ry01', N'张医生', dateadd(day, -100, getdate()), N'孕12周', 2, 0)
insert into sj_fybj_gmsfw (yhid, sjid, daid, dqid, nf, dm, fwdm, dyb, dybid, fwjgid, fwjgmc, fwrid, fwr, fwrq, fwsd, fw_cs, tj)
    values ('yh01', 'gm53', 'ycf51', '450103', year(getdate()), 'fw54', 'fnbj_jc42_dj', 'sj_ycf_chfs_cffs', 'fs51', 'dw01', N'妇幼保健院', 'ry01', N'张医生', dateadd(day, -2, getdate()), N'产后38天', 1, 0)
