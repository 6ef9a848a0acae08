-- Stand-in for the sign-in (SSO / web portal) service's account table, which the broker only
-- reads (SsoAccountDbContext maps the keyless SsoAccountInfo onto it). Loaded into database `sso`
-- by scripts/services.sh; safe to load again.
CREATE TABLE IF NOT EXISTS account (
    id               BIGINT UNSIGNED NOT NULL,
    email            VARCHAR(255)    NOT NULL,
    access_token     BIGINT UNSIGNED NULL,
    access_token_igm BIGINT UNSIGNED NULL,
    PRIMARY KEY (id),
    UNIQUE KEY ux_account_email (email)
) CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
