-- 医院信息系统(HIS)的挂号与病人: 本系统之外的主机, 这里是其表的替身, 几条样例
create table sj_his_registerlist (
    RegisterId varchar(50) not null primary key,
    PatientID varchar(50) not null,
    Number varchar(50),
    Name nvarchar(50),
    ContactID varchar(18),
    BirtDay varchar(10),
    Age varchar(10),
    PhoneNumber varchar(20),
    Address nvarchar(200),
    EthnicGroup nvarchar(20),
    Nationality nvarchar(20),
    Maritalstatus nvarchar(10),
    DegreeCode nvarchar(20),
    Occupation nvarchar(50),
    WorkPlaceName nvarchar(100),
    PatientType nvarchar(10),
    DepartmentsName nvarchar(50),
    DoctorName nvarchar(50),
    RegisterTime datetime
)
GO
insert into sj_his_registerlist values ('gh001', 'p001', 'mz001', N'王芳', '450103199203150022', '1992-03-15', '34', '13800000001', N'广西壮族自治区南宁市青秀区民族大道1号', N'汉族', N'中国', N'已婚', N'大学', N'职员', N'南宁银行', N'门诊', N'产科', N'张医生', getdate())
insert into sj_his_registerlist values ('gh002', 'p002', 'mz002', N'刘洋', '450103199507200048', '1995-07-20', '31', '13800000002', N'广西壮族自治区南宁市青秀区东葛路8号', N'壮族', N'中国', N'已婚', N'高中', N'个体', N'', N'门诊', N'产科', N'张医生', getdate())
insert into sj_his_registerlist values ('gh003', 'p003', 'zy003', N'陈静', '450102199011110061', '1990-11-11', '36', '13800000003', N'广西壮族自治区南宁市兴宁区朝阳路3号', N'汉族', N'中国', N'已婚', N'大学', N'教师', N'南宁一中', N'住院', N'产科', N'张医生', getdate())
GO
-- HIS 的病人(各病人最近一次挂号)
create view vw_his_patient as
select r.PatientID as patientid, r.Number as jzkh, r.Name as xm, r.ContactID as sfz_hm, r.BirtDay as csrq, r.PhoneNumber as lxdh,
    r.EthnicGroup as mz, r.Nationality as gj, r.Address as hkdz_dqfhmc, r.Maritalstatus as hyzk, r.Occupation as zy, r.WorkPlaceName as gzdw
from sj_his_registerlist r
where r.RegisterTime = (select max(RegisterTime) from sj_his_registerlist t where t.PatientID = r.PatientID)
GO
