CREATE TABLE UserAccount
(
	accountName nvarchar(50) NOT NULL PRIMARY KEY,
	AccountPW nvarchar(50),
	homeDir nvarchar(255),
	groups nvarchar(255),
	notes nvarchar(255),
	quotaMax bigint,
	expiration datetime,
	access nvarchar(255),
	changePW bit,
	hideHidden bit,
	expirationType bit,
	QuotaEnable bit,
	maxUsers int,
	maxSpeedUp int,
	maxSpeedDown int,
	maxIp int,
	IdleTimeOut int,
	SessionTimeOut int,
	Disable bit NOT NULL DEFAULT 0
);
GO

CREATE TABLE UserDir
(
	accountName nvarchar(50) NOT NULL,
	dir nvarchar(255) NOT NULL
);
GO

CREATE PROCEDURE CreatUser
	@AccountName nvarchar(50),
	@accountPW nvarchar(50),
	@homeDir nvarchar(255),
	@groups nvarchar(255),
	@notes nvarchar(255),
	@quotaMax bigint,
	@expiration datetime,
	@access nvarchar(255),
	@changePW bit,
	@hideHidden bit,
	@expirationType bit,
	@QuotaEnable bit,
	@maxUsers int,
	@maxSpeedUp int,
	@maxSpeedDown int,
	@maxIp int,
	@IdleTimeOut int,
	@SessionTimeOut int
AS
INSERT INTO UserAccount (accountName, AccountPW, homeDir, groups, notes, quotaMax, expiration, access, changePW, hideHidden, expirationType, QuotaEnable, maxUsers, maxSpeedUp, maxSpeedDown, maxIp, IdleTimeOut, SessionTimeOut)
	VALUES (@AccountName, @accountPW, @homeDir, @groups, @notes, @quotaMax, @expiration, @access, @changePW, @hideHidden, @expirationType, @QuotaEnable, @maxUsers, @maxSpeedUp, @maxSpeedDown, @maxIp, @IdleTimeOut, @SessionTimeOut);
INSERT INTO UserDir (accountName, dir) VALUES (@AccountName, 'www'), (@AccountName, 'LogFiles'), (@AccountName, 'DataBaseFiles'), (@AccountName, 'Others');
GO
