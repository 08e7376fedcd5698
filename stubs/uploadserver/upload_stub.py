#!/usr/bin/env python3
"""Stand-in for the supplier's upload web server and the customer's proxy (a server that can't be had here).

Listens on 127.0.0.1:PORT as the HTTP proxy that the program's Options dialog points at. A plain
GET (the connectivity check) answers 200. CONNECT host:443 is answered and the socket is wrapped
in TLS with this stand-in's own certificate for that host (made with openssl when it is missing).
At every start the served certificate is trusted for Mono with `cert-sync --user`, run twice: that
makes Mono's user stores hold exactly this certificate, but in the BTLS store a remade certificate
has the old one's file name (from the subject), so the first run writes it and then removes the old
one under that name, and the second run adds it; when it is already trusted the second run changes
nothing. Inside, the multipart POST of the reorder file is read
whole: every line must be in the reorder-file format (O7<item>@<qty>) and the `param` query value
must not be empty. What was received is stored in the STORE folder as <n>-<file> and
<n>-param.txt, and the answer is <result>ok</result>, or an error result saying what was wrong.

    upload_stub.py PORT STORE [--certdir DIR]
"""
import argparse, os, re, socket, ssl, subprocess, sys, threading, urllib.parse

LINE = re.compile(r'^O7\d+@\d+$')
lock = threading.Lock()


def make_cert(certdir, host, trust=False):
    cert, key = os.path.join(certdir, host + '.pem'), os.path.join(certdir, host + '.key')
    if not os.path.exists(cert):
        os.makedirs(certdir, exist_ok=True)
        subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '3650',
                        '-keyout', key, '-out', cert, '-subj', '/CN=' + host,
                        '-addext', 'subjectAltName=DNS:' + host], check=True, capture_output=True)
        trust = True
    for _ in range(2 if trust else 0):
        subprocess.run(['cert-sync', '--user', cert], check=True, capture_output=True)
    ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    ctx.load_cert_chain(cert, key)
    return ctx


def read_request(f):
    line = f.readline().decode('latin-1').strip()
    if not line:
        return None, {}
    headers = {}
    while True:
        h = f.readline().decode('latin-1').strip()
        if not h:
            break
        k, _, v = h.partition(':')
        headers[k.strip().lower()] = v.strip()
    return line, headers


def answer(conn, status, body):
    data = body.encode()
    conn.sendall(('HTTP/1.1 %s\r\nContent-Type: text/xml\r\nContent-Length: %d\r\nConnection: close\r\n\r\n'
                  % (status, len(data))).encode() + data)


def check_upload(target, headers, body, store):
    query = urllib.parse.parse_qs(urllib.parse.urlsplit(target).query)
    param, name = query.get('param', [''])[0], query.get('file', [''])[0]
    m = re.search(r'boundary=(\S+)', headers.get('content-type', ''))
    if not m:
        return 'no multipart boundary'
    boundary = b'--' + m.group(1).encode()
    part = body.split(boundary)[1] if boundary in body else b''
    head, _, content = part.partition(b'\r\n\r\n')
    if content.endswith(b'\r\n'):
        content = content[:-2]
    if not head:
        return 'no file part in the upload'
    lines = content.decode('ascii', 'replace').splitlines()
    if not lines:
        return 'the file is empty'
    for n, l in enumerate(lines, 1):
        if not LINE.match(l):
            return 'line %d is not in the reorder format: %s' % (n, l)
    if not param:
        return 'param is empty'
    try:
        with lock:
            n = len([f for f in os.listdir(store) if f.endswith('-param.txt')]) + 1
            with open(os.path.join(store, '%d-%s' % (n, os.path.basename(name) or 'upload.txt')), 'wb') as f:
                f.write(content)
            with open(os.path.join(store, '%d-param.txt' % n), 'w') as f:
                f.write(param)
    except OSError as e:
        return 'could not store the upload: %s' % e
    return None


def serve_http(conn, f, store, line, headers):
    method, target, _ = line.split(' ', 2)
    if method == 'GET':
        answer(conn, '200 OK', '<html>ok</html>')
        return
    if headers.get('expect', '').lower() == '100-continue':
        conn.sendall(b'HTTP/1.1 100 Continue\r\n\r\n')
    body = f.read(int(headers.get('content-length', '0')))
    err = check_upload(target, headers, body, store)
    print('%s %s -> %s' % (method, target, err or 'ok'), flush=True)
    if err:
        answer(conn, '200 OK', '<response><result>error</result><message>%s</message></response>' % err)
    else:
        answer(conn, '200 OK', '<response><result>ok</result></response>')


def handle(conn, args):
    try:
        f = conn.makefile('rb')
        line, headers = read_request(f)
        if not line:
            return
        if line.startswith('CONNECT '):
            host = line.split(' ')[1].split(':')[0]
            conn.sendall(b'HTTP/1.1 200 Connection established\r\n\r\n')
            conn = make_cert(args.certdir, host).wrap_socket(conn, server_side=True)
            f = conn.makefile('rb')
            line, headers = read_request(f)
            if not line:
                return
        serve_http(conn, f, args.store, line, headers)
    except Exception as e:
        print('error: %s' % e, flush=True)
    finally:
        conn.close()


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('port', type=int)
    ap.add_argument('store')
    ap.add_argument('--certdir', default=os.path.join(os.path.expanduser('~'), '.upload_stub'))
    args = ap.parse_args()
    os.makedirs(args.store, exist_ok=True)
    make_cert(args.certdir, 'inventory.scanhost.example', trust=True)
    srv = socket.socket()
    srv.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    srv.bind(('127.0.0.1', args.port))
    srv.listen(5)
    print('upload server on 127.0.0.1:%d storing in %s' % (args.port, args.store), flush=True)
    while True:
        conn, _ = srv.accept()
        threading.Thread(target=handle, args=(conn, args), daemon=True).start()


if __name__ == '__main__':
    main()
