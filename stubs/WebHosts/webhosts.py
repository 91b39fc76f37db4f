#!/usr/bin/env python3
# Stand-in for the vendor's web hosts the library calls: licensing.example (LicenseCode's licence
# requests), www.vendor.example and www.updates.example (UpdateCheck and UpdateCheckDialog: version
# query and installer download) and files.example (FileAccess.Upload). One HTTP server on loopback;
# the start script points those names at this machine. Licence requests are always refused. The
# version query answers with the version held by the file "version" in the folder, downloads come
# from its "bin" folder, uploads are stored in its "uploads" folder.
# usage: webhosts.py FOLDER [PORT]
import email.parser, email.policy, os, sys, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

folder = os.path.abspath(sys.argv[1])
port = int(sys.argv[2]) if len(sys.argv) > 2 else 80


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'  # answers Expect: 100-continue of uploads

    def target(self):
        # A request through a proxy names the host in its line, a direct one in the Host header.
        url = urllib.parse.urlsplit(self.path)
        host = url.hostname or self.headers.get('Host', '').split(':')[0]
        return host.lower(), urllib.parse.unquote(url.path), urllib.parse.parse_qs(url.query)

    def answer(self, code, body, kind='text/html; charset=utf-8'):
        self.send_response(code)
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        host, path, query = self.target()
        if host == 'licensing.example':
            # Refused: no licence time (Lic 0), nothing granted.
            return self.answer(200, b'<html><body><p>Lic:0:Days:0:Version::Expire::Grant::</p></body></html>')
        if host in ('www.vendor.example', 'www.updates.example'):
            if query.get('mid') == ['softwareinfos']:
                try:
                    with open(os.path.join(folder, 'version'), encoding='utf-8') as f:
                        version = f.read().strip()
                except OSError:
                    return self.answer(404, b'no version')
                return self.answer(200, ('<html><body><p>Version:%s:</p></body></html>' % version).encode())
            name = os.path.basename(path)
            if path.startswith('/bin/') and name and os.path.isfile(os.path.join(folder, 'bin', name)):
                with open(os.path.join(folder, 'bin', name), 'rb') as f:
                    return self.answer(200, f.read(), 'application/octet-stream')
        self.answer(404, b'not found')

    def do_POST(self):
        host, path, query = self.target()
        if host != 'files.example':
            return self.answer(404, b'not found')
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        message = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(
            b'Content-Type: ' + self.headers.get('Content-Type', '').encode() + b'\r\n\r\n' + body)
        stored = []
        for part in (message.iter_parts() if message.is_multipart() else []):
            if not part.get_filename():
                continue
            name = os.path.basename(part.get_filename().replace('\\', '/')) or 'upload'
            target, n = os.path.join(folder, 'uploads', name), 1
            while os.path.exists(target):
                target, n = os.path.join(folder, 'uploads', '%d_%s' % (n, name)), n + 1
            # Written under a temporary name and then renamed, so a file seen in "uploads" is whole.
            partial = os.path.join(folder, 'uploads', '.' + os.path.basename(target) + '.part')
            with open(partial, 'wb') as f:
                f.write(part.get_payload(decode=True))
            os.replace(partial, target)
            stored.append(os.path.basename(target))
        if not stored:
            return self.answer(400, b'error: no file')
        self.answer(200, ('stored: ' + ', '.join(stored)).encode())

    def do_CONNECT(self):
        # No TLS here: https requests fail as on a machine without that host.
        self.answer(501, b'')


for sub in ('bin', 'uploads'):
    os.makedirs(os.path.join(folder, sub), exist_ok=True)
ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
