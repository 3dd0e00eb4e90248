#!/usr/bin/env python3
"""Stand-in for the update server that UpdateChecker asks (http://update.example/?soft=&un=&ver=).

The real server cannot be had. This one is started with the "latest" version and answers each
request with a page record (the XML that PageRecord.Parse reads), computed from that version
against the one the program sent (ver, or un when ver is not a version):
  older program     -> kind "Template": a new version, with its download link (slug)
  same or newer     -> kind "Standard": up to date
  no version at all -> 400

UpdateChecker's address stays as it is; the program reaches this stand-in as its HTTP proxy:

    python3 stubs/update_server.py --version 3.6.0.0 [--port 8472]
    http_proxy=http://127.0.0.1:8472 mono src/bin/Debug/net48/App.Ui.exe
"""
import argparse
import re
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape, quoteattr


def as_version(text):
    return tuple(int(p) for p in text.split(".")) if re.fullmatch(r"\d+(\.\d+)*", text or "") else None


class Answer(BaseHTTPRequestHandler):
    def do_GET(self):
        query = {k: v[0] for k, v in parse_qs(urlsplit(self.path).query, keep_blank_values=True).items()}
        sent = as_version(query.get("ver")) or as_version(query.get("un"))
        print("update request:", query, file=sys.stderr, flush=True)
        if sent is None:
            self.send_error(400, "no version in the request")
            return
        latest = self.server.latest
        kind = "Template" if as_version(latest) > sent else "Standard"
        fields = {"path": query.get("soft") or "App.Ui", "title": latest, "author": latest,
                  "summary": "Version %s is the latest." % latest, "slug": self.server.link % latest}
        xml = "<page kind=%s>%s</page>" % (quoteattr(kind), "".join(
            "<%s>%s</%s>" % (k, escape(v), k) for k, v in fields.items()))
        data = xml.encode("ascii", "xmlcharrefreplace")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--version", required=True, help="the latest version, e.g. 3.6.0.0")
    parser.add_argument("--port", type=int, default=8472)
    parser.add_argument("--link", default="http://127.0.0.1:8472/download/App.Ui-%s.zip",
                        help="download address; %%s is replaced by the version")
    args = parser.parse_args()
    if as_version(args.version) is None:
        parser.error("--version must look like 3.6.0.0")
    server = HTTPServer(("127.0.0.1", args.port), Answer)
    server.latest, server.link = args.version, args.link
    print("update stand-in (latest %s) on http://127.0.0.1:%d/" % (args.version, args.port), file=sys.stderr, flush=True)
    server.serve_forever()
