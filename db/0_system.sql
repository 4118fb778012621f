-- 系统表: 单位、科室、人员、操作员及其权限, 异常日志
create table dm_xtgl_dwdm (
    dwid varchar(50) not null primary key,
    yhid varchar(50) not null,
    mc nvarchar(100),
    dqid varchar(50),
    dqid_xq varchar(50),
    xzdqid varchar(50),
    xzjb tinyint,
    yyjb nvarchar(50),
    dz nvarchar(200),
    lxdh varchar(50),
    zt int not null default 0
)
GO
create table dm_xtgl_dwdm_bmks (
    ksid varchar(50) not null primary key,
    yhid varchar(50) not null,
    dwid varchar(50) not null,
    mc nvarchar(100),
    zt int not null default 0
)
GO
create table dm_xtgl_rydm (
    ryid varchar(50) not null primary key,
    yhid varchar(50) not null,
    dwid varchar(50) not null,
    ksid varchar(50),
    xm nvarchar(50),
    lxdh varchar(50),
    zw nvarchar(50),
    zt int not null default 0
)
GO
create table dm_xtgl_qxgl_czy (
    czyid varchar(50) not null primary key,
    yhid varchar(50) not null,
    dwid varchar(50) not null,
    ryid varchar(50) not null,
    czyjb int not null default 0,
    zt int not null default 0
)
GO
-- 操作员权限: 模块mkid的操作czfs(browse/add/edit/delete/permit/print/total/build/audition)
create table dm_xtgl_qxgl_czyqx (
    czyid varchar(50) not null,
    mkid varchar(50) not null,
    czfs varchar(20) not null,
    primary key (czyid, mkid, czfs)
)
GO
create table rz_excption (
    ff varchar(100),
    nr nvarchar(4000),
    yhid varchar(50),
    czyid varchar(50),
    rq datetime
)
GO
-- 本地参数: 单位的各项设置, 参数编号csdm, 当前值dqz (LocalSettingsLogic.getDqz)
create table dm_xtgl_bdcs (
    yhid varchar(50) not null,
    dwid varchar(50) not null,
    csdm varchar(20) not null,
    csmc nvarchar(100),
    dqz nvarchar(200),
    primary key (yhid, dwid, csdm)
)
GO
