#!/usr/bin/env node
// Stand-in for the echo system, the outside calium ledger that EchoSystemRequester reports
// sapphire changes to. The real service cannot be had here, so this small server keeps the same
// protocol on one path (/calium/event):
//   POST  a CaliumEventRequest as JSON -> 200 {"m_code":"SUCCESS","m_messages":[]} when every
//         field is there with its type (the event is kept in memory; a repeated m_event_id is
//         answered SUCCESS again without a second copy), else 400 {"m_code":"INVALID_EVENT",
//         "m_messages":[what is missing]}. An event without m_event_id is always refused.
//   GET   the accepted events, as a JSON array, so a run can see what arrived.
// Usage: node stubs/echo-system.js [--host 127.0.0.1] [--port 8100]  (or ECHO_SYSTEM_HOST/_PORT)
const http = require('http');

const argValue = (name) => {
    const i = process.argv.indexOf(`--${name}`);
    return i > 0 ? process.argv[i + 1] : undefined;
};
const host = argValue('host') || process.env.ECHO_SYSTEM_HOST || '127.0.0.1';
const port = Number(argValue('port') || process.env.ECHO_SYSTEM_PORT || 8100);
const eventPath = '/calium/event';

const requiredStrings = ['m_event_id', 'm_server_type', 'm_event_type', 'm_sub_type', 'm_div_type', 'm_div_id'];
const requiredNonEmpty = ['m_event_id', 'm_server_type', 'm_event_type', 'm_div_id'];
const requiredNumbers = ['m_calium_delta', 'm_sapphire_delta', 'm_current_inflation_rate'];

const events = [];
const eventIds = new Set();

function findProblems(event) {
    if (event === null || typeof event !== 'object' || Array.isArray(event)) {
        return ['body is not a JSON object'];
    }
    const problems = [];
    for (const name of requiredStrings) {
        if (typeof event[name] !== 'string') problems.push(`${name} is missing or not a string`);
        else if (requiredNonEmpty.includes(name) && event[name].trim() === '') problems.push(`${name} is empty`);
    }
    for (const name of requiredNumbers) {
        if (typeof event[name] !== 'number' || !Number.isFinite(event[name])) problems.push(`${name} is missing or not a number`);
    }
    if (!Number.isInteger(event.m_current_epoch)) problems.push('m_current_epoch is missing or not an integer');
    return problems;
}

function answer(res, status, body) {
    res.writeHead(status, { 'Content-Type': 'application/json; charset=utf-8' });
    res.end(JSON.stringify(body));
}

const server = http.createServer((req, res) => {
    const path = new URL(req.url, 'http://stub').pathname.replace(/\/+$/, '');
    if (path !== eventPath) return answer(res, 404, { m_code: 'NOT_FOUND', m_messages: [`no such path: ${path}`] });
    if (req.method === 'GET') return answer(res, 200, events);
    if (req.method !== 'POST') return answer(res, 405, { m_code: 'METHOD_NOT_ALLOWED', m_messages: [req.method] });

    const chunks = [];
    req.on('data', (chunk) => chunks.push(chunk));
    req.on('end', () => {
        let event;
        try {
            event = JSON.parse(Buffer.concat(chunks).toString('utf8'));
        } catch (e) {
            return answer(res, 400, { m_code: 'INVALID_EVENT', m_messages: [`body is not JSON: ${e.message}`] });
        }
        const problems = findProblems(event);
        if (problems.length > 0) {
            console.log(`refused event: ${problems.join('; ')}`);
            return answer(res, 400, { m_code: 'INVALID_EVENT', m_messages: problems });
        }
        if (!eventIds.has(event.m_event_id)) {
            eventIds.add(event.m_event_id);
            events.push({ ...event, received_at: new Date().toISOString() });
            console.log(`accepted event ${event.m_event_id} (${event.m_event_type}, sapphire ${event.m_sapphire_delta})`);
        }
        return answer(res, 200, { m_code: 'SUCCESS', m_messages: [] });
    });
});

server.listen(port, host, () => console.log(`echo system stand-in listening at http://${host}:${port}${eventPath}`));
