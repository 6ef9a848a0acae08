#!/usr/bin/env node
// Stand-in for the game server, which owns users and their money in DynamoDB and which the broker
// only reads and updates. It writes one user's AccountBaseDoc, UserBaseDoc, NicknameDoc and
// MoneyDoc into dynalite, in the item layout the broker's doc classes read, so a run has a user
// to find. The user is logged in (login now, logout an hour before).
// Usage: node stubs/game-data.js <accountId> <userGuid> <nickname> [sapphireAmount]
// It writes to the table of src/appsettings.json, which the service's start makes, so start the
// service first. dynalite checks that an Authorization header in AWS4 form is there but not its
// signature, so a fixed one is sent.
const http = require('http');

const [accountId, userGuid, nickname, sapphireArg = '0'] = process.argv.slice(2);
if (!accountId || !userGuid || !nickname) {
    console.error('usage: node stubs/game-data.js <accountId> <userGuid> <nickname> [sapphireAmount]');
    process.exit(2);
}
const endpoint = new URL('http://127.0.0.1:8000');
const tableName = 'broker-api';

function call(operation, body) {
    const amzDate = new Date().toISOString().replace(/[-:]|\.\d{3}/g, '');
    const payload = JSON.stringify(body);
    const options = {
        hostname: endpoint.hostname,
        port: endpoint.port,
        path: '/',
        method: 'POST',
        headers: {
            'Content-Type': 'application/x-amz-json-1.0',
            'Content-Length': Buffer.byteLength(payload),
            'X-Amz-Target': `DynamoDB_20120810.${operation}`,
            'X-Amz-Date': amzDate,
            'Authorization': `AWS4-HMAC-SHA256 Credential=local/${amzDate.slice(0, 8)}/us-east-1/dynamodb/aws4_request, SignedHeaders=content-type;host;x-amz-date;x-amz-target, Signature=0`,
        },
    };
    return new Promise((resolve, reject) => {
        const req = http.request(options, (res) => {
            const chunks = [];
            res.on('data', (c) => chunks.push(c));
            res.on('end', () => {
                const text = Buffer.concat(chunks).toString('utf8');
                if (res.statusCode === 200) resolve(text ? JSON.parse(text) : {});
                else reject(new Error(`${operation}: ${res.statusCode} ${text}`));
            });
        });
        req.on('error', reject);
        req.end(payload);
    });
}

const isoUtc = (date) => date.toISOString().replace(/\.\d{3}Z$/, 'Z');
const S = (value) => ({ S: String(value) });
const doc = (prefix, key, docType, attribName, fields) => ({
    PK: S(`${prefix}#${key}`),
    SK: S('empty'),
    DocType: S(docType),
    [attribName]: { M: fields },
});

async function main() {
    const now = new Date();
    const items = [
        doc('account_base', accountId, 'AccountBaseDoc', 'AccountBaseAttrib', {
            AccountId: S(accountId), AccountIdString: S(accountId), UserGuid: S(userGuid), AccountType: S('Unknown'),
        }),
        doc('user_base', userGuid, 'UserBaseDoc', 'UserBaseAttrib', {
            UserGuid: S(userGuid), AccountId: S(accountId),
            GameLoginDateTime: S(isoUtc(now)), GameLogoutDateTime: S(isoUtc(new Date(now.getTime() - 3600 * 1000))),
        }),
        doc('nickname', userGuid, 'NicknameDoc', 'NicknameAttrib', { Nickname: S(nickname) }),
        doc('money', userGuid, 'MoneyDoc', 'MoneyAttrib', { Amounts: { M: { Sapphire: { N: sapphireArg } } } }),
    ];
    for (const item of items) await call('PutItem', { TableName: tableName, Item: item });
    console.log(`wrote user ${userGuid} (account ${accountId}, nickname ${nickname}, sapphire ${sapphireArg}) to ${tableName}`);
}

main().catch((e) => {
    console.error(e.message);
    process.exit(1);
});
