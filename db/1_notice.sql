-- 通知消息, 接收人阅读状态, 及其日志表
create table sj_fybj_tzxx (
    tzid varchar(50) not null primary key,
    yhid varchar(50) not null,
    dwid varchar(50),
    xxlx varchar(20),
    dyb varchar(50),
    dybid varchar(50),
    bt nvarchar(200),
    nr nvarchar(2000),
    fsrid varchar(50),
    fsr nvarchar(50),
    fsrq datetime,
    zt int not null default 0,
    last_modified datetime
)
GO
create table sj_fybj_tzxx_yd (
    tzid varchar(50) not null,
    yhid varchar(50) not null,
    ryid varchar(50) not null,
    xm nvarchar(50),
    yd bit not null default 0,
    yd_bz nvarchar(200),
    yd_rq datetime,
    zt int not null default 0,
    last_modified datetime,
    primary key (yhid, tzid, ryid)
)
GO
create table rz_sj_fybj_tzxx (
    tzid varchar(50),
    yhid varchar(50),
    dwid varchar(50),
    xxlx varchar(20),
    dyb varchar(50),
    dybid varchar(50),
    bt nvarchar(200),
    nr nvarchar(2000),
    fsrid varchar(50),
    fsr nvarchar(50),
    fsrq datetime,
    zt int,
    last_modified datetime,
    rz_czyid varchar(50),
    rz_czyxm nvarchar(50),
    rz_czfs varchar(20),
    rz_czsm nvarchar(200),
    rz_czsj datetime
)
GO
create table rz_sj_fybj_tzxx_yd (
    tzid varchar(50),
    yhid varchar(50),
    ryid varchar(50),
    xm nvarchar(50),
    yd bit,
    yd_bz nvarchar(200),
    yd_rq datetime,
    zt int,
    last_modified datetime,
    rz_czyid varchar(50),
    rz_czyxm nvarchar(50),
    rz_czfs varchar(20),
    rz_czsm nvarchar(200),
    rz_czsj datetime
)
GO
-- 接收人看到的未关闭通知
create view vw_fybj_tzxx as
select yd.yhid, yd.ryid, yd.tzid, tz.xxlx, tz.bt, tz.nr, tz.dyb, tz.dybid, tz.fsr, tz.fsrq, yd.yd, yd.yd_rq
from sj_fybj_tzxx tz inner join sj_fybj_tzxx_yd yd on tz.tzid = yd.tzid and tz.yhid = yd.yhid
where tz.zt = 0 and yd.zt = 0
GO
