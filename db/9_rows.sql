-- 起始数据: 一个单位、一个科室、两名人员及其操作员, 一条 ry02 发给 ry01 的通知
insert into dm_xtgl_dwdm (dwid, yhid, mc, dqid, dqid_xq, xzjb, yyjb, lxdh) values ('dw01', 'yh01', N'妇幼保健院', '450103', '450103', 4, N'三级甲等', '0771-5550101')
insert into dm_xtgl_dwdm_bmks (ksid, yhid, dwid, mc) values ('ks01', 'yh01', 'dw01', N'产科')
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm) values ('ry01', 'yh01', 'dw01', 'ks01', N'张医生')
insert into dm_xtgl_rydm (ryid, yhid, dwid, ksid, xm) values ('ry02', 'yh01', 'dw01', 'ks01', N'李护士')
insert into dm_xtgl_qxgl_czy (czyid, yhid, dwid, ryid, czyjb) values ('czy01', 'yh01', 'dw01', 'ry01', 1)
insert into dm_xtgl_qxgl_czy (czyid, yhid, dwid, ryid, czyjb) values ('czy02', 'yh01', 'dw01', 'ry02', 1)
insert into sj_fybj_tzxx (tzid, yhid, dwid, xxlx, bt, nr, fsrid, fsr, fsrq, last_modified) values ('tz01', 'yh01', 'dw01', 'tips', N'系统启用', N'系统已启用', 'ry02', N'李护士', getdate(), getdate())
insert into sj_fybj_tzxx_yd (tzid, yhid, ryid, xm, last_modified) values ('tz01', 'yh01', 'ry01', N'张医生', getdate())
GO
