#!/usr/bin/env node
// Stand-in for the echo system, the outside calium ledger that EchoSystemRequester reports
// sapphire changes to. The real service cannot be had here, so this small server keeps its
// protocol: POST takes a CaliumEventRequest as JSON, keeps it in memory and answers
// {"m_code":"SUCCESS","m_messages":[]}; GET lists what arrived, so a run can see it.
// Usage: node stubs/echo-system.js [--host 127.0.0.1] [--port 8100]
const http = require('http');

const argValue = (name) => {
    const i = process.argv.indexOf(`--${name}`);
    return i > 0 ? process.argv[i + 1] : undefined;
};
const host = argValue('host') || '127.0.0.1';
const port = Number(argValue('port') || 8100);

const events = [];

function answer(res, status, body) {
    res.writeHead(status, { 'Content-Type': 'application/json; charset=utf-8' });
    res.end(JSON.stringify(body));
}

const server = http.createServer((req, res) => {
    if (req.method === 'GET') return answer(res, 200, events);

    const chunks = [];
    req.on('data', (chunk) => chunks.push(chunk));
    req.on('end', () => {
        const event = JSON.parse(Buffer.concat(chunks).toString('utf8'));
        events.push({ ...event, received_at: new Date().toISOString() });
        console.log(`accepted event ${event.m_event_id} (${event.m_event_type}, sapphire ${event.m_sapphire_delta})`);
        return answer(res, 200, { m_code: 'SUCCESS', m_messages: [] });
    });
});

server.listen(port, host, () => console.log(`echo system stand-in listening at http://${host}:${port}/calium/event`));
