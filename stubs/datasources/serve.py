#!/usr/bin/env python3
"""Stand-in for the four list servers (AOKI, EiBi, FMLIST, Classaxe), which cannot be reached here.

Serves the sample lists in this folder over loopback, the two zipped sources as zip files:
    python3 serve.py [port]          (default 8765)
    http://127.0.0.1:8765/aoki.zip       AOKI schedule
    http://127.0.0.1:8765/eibi.csv       EiBi list
    http://127.0.0.1:8765/sl.zip         FMLIST list
    http://127.0.0.1:8765/classaxe.html  Classaxe page
    http://127.0.0.1:8765/empty.csv      an empty file
    http://127.0.0.1:8765/headeronly.html  a Classaxe page whose table holds only its header
    http://127.0.0.1:8765/nolength/NAME  NAME sent with no Content-Length, as chunked servers do
"""
import functools
import http.server
import os
import shutil
import sys
import tempfile
import zipfile

here = os.path.dirname(os.path.abspath(__file__))
root = tempfile.mkdtemp()
with zipfile.ZipFile(os.path.join(root, "aoki.zip"), "w", zipfile.ZIP_DEFLATED) as z:
    z.write(os.path.join(here, "aoki-sample.txt"), "nsample.txt")
# Stored uncompressed: the FMLIST importer takes a file under 5000 bytes for an empty one.
with zipfile.ZipFile(os.path.join(root, "sl.zip"), "w", zipfile.ZIP_STORED) as z:
    z.write(os.path.join(here, "fmlist-sample.txt"), "sl.txt")
shutil.copy(os.path.join(here, "eibi-sample.csv"), os.path.join(root, "eibi.csv"))
shutil.copy(os.path.join(here, "classaxe-sample.html"), os.path.join(root, "classaxe.html"))
open(os.path.join(root, "empty.csv"), "w").close()
with open(os.path.join(root, "headeronly.html"), "w") as f:
    f.write("<html><body><p>Frequencies in KHz</p><table><tr><th>KHz</th><th>ID</th></tr></table></body></html>")


class Handler(http.server.SimpleHTTPRequestHandler):
    def do_GET(self):
        if not self.path.startswith("/nolength/"):
            return super().do_GET()
        # The body's end is marked by closing the connection, not by a length.
        with open(os.path.join(root, os.path.basename(self.path)), "rb") as f:
            body = f.read()
        self.send_response(200)
        self.end_headers()
        self.wfile.write(body)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
handler = functools.partial(Handler, directory=root)
with http.server.ThreadingHTTPServer(("127.0.0.1", port), handler) as server:
    print(f"serving on http://127.0.0.1:{port}/", flush=True)
    server.serve_forever()
