#!/usr/bin/env python3
"""Stand-in for the barcode scanner on its serial cable (a device that can't be had here).

Opens a pseudo-terminal, links it as /dev/ttyUSB<n> and answers the command bytes that FOB.cs
sends: interrogate, upload scans, clear scans and power down. The upload reply carries the
barcodes in the layout FOB.DecipherScans decodes; clear really empties them (and the file they
came from). Mono's SerialPort needs ptymodem.so preloaded in the program to open the pty.

    scanner_stub.py --link /dev/ttyUSB7 [--file barcodes.txt] [barcode ...]
"""
import argparse, os, pty, signal, sys, tty

OK, STX = 6, 2
INTERROGATE = bytes([1, 2, 0, 159, 222])
CLEAR = bytes([2, 2, 0, 159, 46])
POWER_DOWN = bytes([5, 2, 0, 94, 159])
UPLOAD = bytes([7, 2, 0, 158, 62])


def upload_reply(barcodes):
    # Header of ten bytes, then per barcode: length L, a type byte, the L-5 barcode bytes and
    # four trailing bytes, so the next length byte is L+1 further on; a zero length ends the list.
    reply = bytearray([OK, STX, len(barcodes) & 0xFF, len(barcodes) >> 8, 0, 0, 0, 0, 0, 0])
    for code in barcodes:
        data = code.encode('ascii')[:250]
        reply += bytes([len(data) + 5, 0]) + data + bytes(4)
    return bytes(reply + b'\0')


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('--link', required=True)
    ap.add_argument('--file')
    ap.add_argument('barcodes', nargs='*')
    args = ap.parse_args()
    barcodes = list(args.barcodes)
    if args.file:
        with open(args.file) as f:
            barcodes += [l.strip() for l in f if l.strip()]

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(os.ttyname(slave), args.link)

    def stop(*_):
        if os.path.islink(args.link):
            os.remove(args.link)
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    print('scanner on %s with %d barcodes' % (args.link, len(barcodes)), flush=True)

    buf = b''
    while True:
        buf += os.read(master, 1024)
        while len(buf) >= 5:
            cmd, reply = buf[:5], None
            if cmd == INTERROGATE:
                reply = bytes([OK, STX, 0, 159, 222])
            elif cmd == UPLOAD:
                reply = upload_reply(barcodes)
            elif cmd == CLEAR:
                barcodes = []
                if args.file:
                    open(args.file, 'w').close()
                reply = bytes([OK, STX, 0, 159, 46])
            elif cmd == POWER_DOWN:
                reply = bytes([6, 2, 0, 94, 111])
            if reply is None:
                buf = buf[1:]
                continue
            buf = buf[5:]
            print('command %d: %d bytes answered' % (cmd[0], len(reply)), flush=True)
            os.write(master, reply)


if __name__ == '__main__':
    main()
