#!/usr/bin/env python3
"""Stand-in for the licence server, on this machine only (127.0.0.1:8765, as src/App.config says).
It answers every request with a text that is never an activation hash, so it refuses every key."""
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def do_GET(self):
        self.send_response(200)
        self.send_header("Content-Length", "7")
        self.end_headers()
        self.wfile.write(b"invalid")


server = HTTPServer(("127.0.0.1", 8765), Refuse)
print("listening", flush=True)
server.serve_forever()
