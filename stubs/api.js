// Stand-in for the installer's web API (ApiUrls in src/). It serves the departments and roles of
// data.json, and refuses every registration and every registration check: it holds no licence keys.
// Usage: node api.js [port]   (default 5080, on 127.0.0.1)
const http = require('http');
const data = require('./data.json');

const port = Number(process.argv[2] || 5080);

const list = (items) => ({ Success: true, Result: items, Message: null });
const refuse = (what, result) => ({ Success: false, Result: result, Message: what + ' could not be verified: this license server stand-in accepts no license key.' });

const routes = {
    'GET /api/v1/Department': () => list(data.departments),
    'GET /api/v1/Role': () => list(data.roles),
    'POST /api/v1/Registration/': () => refuse('The license key', null),
    'POST /api/v1/Registration/validate': () => refuse('The registration', false)
};

http.createServer((req, res) => {
    req.resume();
    req.on('end', () => {
        const route = routes[req.method + ' ' + req.url];
        res.writeHead(route ? 200 : 404, { 'Content-Type': 'application/json' });
        res.end(route ? JSON.stringify(route()) : '');
    });
}).listen(port, '127.0.0.1', () => console.log('installer API stand-in on http://127.0.0.1:' + port));
