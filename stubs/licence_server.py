#!/usr/bin/env python3
"""Stand-in for the licence (registration) server that RegistrationClient posts to.

The real server cannot be had. This one reads the request, prints what was sent (without the
key) and always refuses: it answers "Unspecified" (no state granted) and a message. It never
accepts anything.

    python3 stubs/licence_server.py [--port 8471]

The program finds it through the RegistrationServer setting in src/App.config
(http://127.0.0.1:8471/register).
"""
import argparse
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs


class Refuse(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8", "replace")
        sent = {k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()}
        shown = {k: v for k, v in sent.items() if k != "key"}
        print("registration refused:", shown, file=sys.stderr, flush=True)
        self.answer("Unspecified\nRegistration refused: this key is not valid for this e-mail address.\n")

    def do_GET(self):
        self.answer("Unspecified\nSend the registration with POST.\n")

    def answer(self, text):
        data = text.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8471)
    port = parser.parse_args().port
    server = HTTPServer(("127.0.0.1", port), Refuse)
    print("licence stand-in (always refuses) on http://127.0.0.1:%d/" % port, file=sys.stderr, flush=True)
    server.serve_forever()
