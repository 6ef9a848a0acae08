#!/usr/bin/env node
// Stand-in for the sign-in (SSO / web portal) service's token issuer: mints the web-portal JWT
// that UserAuthService.authByWebPortalToken verifies (HS256, claims id, accountType and
// accessToken, expiring an hour from now) and prints it. The token has accessToken 1 and
// accountType Unknown; the secret is ServerConfigMetaverseBroker.SsoAccountAuthJwtSecretKey of
// src/appsettings.json.
// Usage: node stubs/sso-token.js <accountId>
const crypto = require('crypto');
const fs = require('fs');
const path = require('path');

const [accountId] = process.argv.slice(2);
if (!accountId) {
    console.error('usage: node stubs/sso-token.js <accountId>');
    process.exit(2);
}

function readSecret() {
    const settingsPath = path.join(__dirname, '..', 'src', 'appsettings.json');
    const settings = JSON.parse(fs.readFileSync(settingsPath, 'utf8'));
    const secret = settings?.ServerConfigMetaverseBroker?.SsoAccountAuthJwtSecretKey;
    if (!secret) throw new Error(`no ServerConfigMetaverseBroker.SsoAccountAuthJwtSecretKey in ${settingsPath}`);
    return secret;
}

const base64url = (value) => Buffer.from(value).toString('base64url');
const secret = readSecret();
const now = Math.floor(Date.now() / 1000);
const header = { alg: 'HS256', typ: 'JWT' };
const claims = {
    id: accountId,
    accountType: 'Unknown',
    accessToken: 1,
    iat: now,
    nbf: now,
    exp: now + 3600,
};
const signingInput = `${base64url(JSON.stringify(header))}.${base64url(JSON.stringify(claims))}`;
const signature = crypto.createHmac('sha256', Buffer.from(secret, 'utf8')).update(signingInput).digest('base64url');
console.log(`${signingInput}.${signature}`);
