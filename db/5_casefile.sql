-- 孕产妇档案(MaternalBasicInfo): 建档、病史询问、三病筛查、检索、结案、门诊病历
-- 参数: 围产卡类型 204001(卡表 sj_fybj_kxx 的 klx), 建档时从HIS取门诊号 109040
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) values ('yh01', 'dw01', '204001', N'围产保健卡类型', N'围产保健卡')
insert into dm_xtgl_bdcs (yhid, dwid, csdm, csmc, dqz) values ('yh01', 'dw01', '109040', N'建档时从HIS取门诊号', 'True')
-- 地区: 青秀区的新竹街道(乡级)
insert into dm_xtgl_xzdq (yhid, dqid, sjdqid, arrdqid, dqfhmc, dqmc, xzjb) select 'yh01', '450103001', '450103', '450000,450100,450103,450103001', N'广西壮族自治区南宁市青秀区新竹街道', N'新竹街道', 5
where not exists (select 1 from dm_xtgl_xzdq where yhid='yh01' and dqid='450103001')
-- 权限: 张医生(czy01)建档; 修改(edit)由 5_caseparts.sql 授予 czy01、czy02
insert into dm_xtgl_qxgl_czyqx (czyid, mkid, czfs) select 'czy01', 'sj_ycf_jbzl', 'add'
where not exists (select 1 from dm_xtgl_qxgl_czyqx where czyid = 'czy01' and mkid = 'sj_ycf_jbzl' and czfs = 'add')
GO
-- 婚检孕优(婚前、孕前检查)的个人资料: 建档后回写围产档案号(ycfid), 住院后回写住院号(ckid)
create table sj_hjyy_jbzl (
    yhid varchar(50) not null,
    hjid varchar(50) not null,
    xm nvarchar(50),
    sfz_hm varchar(18),
    jcrq datetime,
    ycfid varchar(50),
    ckid varchar(50),
    zt int,
    last_modified datetime,
    primary key (yhid, hjid)
)
GO
-- 黄丽的孕前检查(建档后回写)
insert into sj_hjyy_jbzl (yhid, hjid, xm, sfz_hm, jcrq, zt, last_modified) values ('yh01', 'hj01', N'黄丽', '450103199605120021', dateadd(day, -120, getdate()), 0, dateadd(day, -120, getdate()))
-- HIS: 黄丽的门诊挂号(病人号 p011, 门诊号 mz011)
insert into sj_his_registerlist (RegisterId, PatientID, Number, Name, ContactID, BirtDay, PhoneNumber, PatientType, DepartmentsName, DoctorName, RegisterTime)
    values ('gh011', 'p011', 'mz011', N'黄丽', '450103199605120021', '1996-05-12', '13900000011', N'门诊', N'产科', N'张医生', getdate())
GO
-- 病史询问: 疾病(ICD)与过敏源(字典)
insert into dm_xtgl_icd (yhid, dm, lb, mc) select 'yh01', 'I10.x01', N'循环系统', N'高血压' where not exists (select 1 from dm_xtgl_icd where yhid='yh01' and dm='I10.x01')
insert into dm_xtgl_icd (yhid, dm, lb, mc) select 'yh01', 'E14.901', N'内分泌', N'糖尿病' where not exists (select 1 from dm_xtgl_icd where yhid='yh01' and dm='E14.901')
insert into dm_xtgl_zdxm (yhid, dm, dm_f, mc, zysx) select 'yh01', 'gm11', 'gmy', N'青霉素', N'禁用青霉素类' where not exists (select 1 from dm_xtgl_zdxm where yhid='yh01' and dm='gm11')
GO
-- 围产保健台账(检索): 未删除的档案, 居住地区 dqid 为其归属地
create view vw_ycf_wcbjtz as
select jbzl.*, jbzl.gsd_dqid as dqid
from sj_ycf_jbzl jbzl
where jbzl.zt = 0
GO
