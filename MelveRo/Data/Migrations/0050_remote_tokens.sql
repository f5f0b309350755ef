-- The remote sync token (SqlRemoteTokenStore, for RemoteAuthorizationSession): the JWT the central
-- API issued to this till, kept across restarts. One row, id 1.
CREATE TABLE dbo.sync_remote_token (
    id tinyint NOT NULL PRIMARY KEY,
    token nvarchar(max) NOT NULL,
    updated_utc datetime2 NOT NULL DEFAULT SYSUTCDATETIME()
);
