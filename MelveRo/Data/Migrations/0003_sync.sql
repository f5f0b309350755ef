-- Local tables of the offline sync: the outbound queue, the local/central id map, the per-event
-- inbox of the feed and the feed cursor per source.

CREATE TABLE sync_outbox (
    id                   bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    entity_type          nvarchar(64) NOT NULL,
    operation            nvarchar(16) NOT NULL,
    local_entity_id      bigint NULL,
    session_id           int NULL,
    payload_json         nvarchar(max) NOT NULL,
    payload_version      smallint NOT NULL,
    client_operation_key nvarchar(200) NOT NULL UNIQUE,
    local_update_seq     int NULL,
    status               tinyint NOT NULL DEFAULT 0,
    attempt_count        int NOT NULL DEFAULT 0,
    next_attempt_utc     datetime2 NOT NULL DEFAULT GETDATE(),
    last_error           nvarchar(max) NULL,
    remote_entity_id     nvarchar(64) NULL,
    lease_until          datetime2 NULL,
    created_utc          datetime2 NOT NULL DEFAULT GETDATE(),
    updated_utc          datetime2 NOT NULL DEFAULT GETDATE()
);
CREATE INDEX IX_sync_outbox_ready ON sync_outbox (status, next_attempt_utc, id);
CREATE INDEX IX_sync_outbox_entity ON sync_outbox (entity_type, local_entity_id, operation);

CREATE TABLE sync_entity_map (
    entity_type      nvarchar(64) NOT NULL,
    local_entity_id  bigint NOT NULL,
    remote_entity_id nvarchar(64) NOT NULL,
    created_utc      datetime2 NOT NULL DEFAULT SYSUTCDATETIME(),
    PRIMARY KEY (entity_type, local_entity_id)
);
CREATE INDEX IX_sync_entity_map_remote ON sync_entity_map (entity_type, remote_entity_id);

CREATE TABLE sync_feed_inbox (
    source_system    nvarchar(64) NOT NULL,
    event_id         nvarchar(128) NOT NULL,
    queue_id         bigint NOT NULL,
    entity_type      nvarchar(64) NOT NULL,
    operation        nvarchar(16) NOT NULL,
    remote_entity_id nvarchar(64) NULL,
    status           tinyint NOT NULL,
    attempt_count    int NOT NULL DEFAULT 0,
    last_error       nvarchar(max) NULL,
    next_attempt_utc datetime2 NULL,
    applied_utc      datetime2 NULL,
    created_utc      datetime2 NOT NULL DEFAULT SYSUTCDATETIME(),
    updated_utc      datetime2 NOT NULL DEFAULT SYSUTCDATETIME(),
    PRIMARY KEY (source_system, event_id)
);

CREATE TABLE sync_inbox_cursor (
    source_system   nvarchar(64) NOT NULL PRIMARY KEY,
    last_cursor     nvarchar(32) NOT NULL,
    last_polled_utc datetime2 NOT NULL,
    updated_utc     datetime2 NOT NULL
);
