#!/usr/bin/env python3
# Stand-in for the plugin pack's update site (www.elvoza.example), which this machine can't reach.
# Serves the files of a folder on 127.0.0.1 whatever host a request names, so that the installer
# reaches it through http_proxy. Usage: server.py PORT FOLDER
import functools
import sys
import urllib.parse
from http.server import HTTPServer, SimpleHTTPRequestHandler


class Handler(SimpleHTTPRequestHandler):
    def do_GET(self):
        # a request through a proxy names the whole URL: keep its path
        self.path = urllib.parse.urlsplit(self.path).path
        super().do_GET()


HTTPServer(("127.0.0.1", int(sys.argv[1])), functools.partial(Handler, directory=sys.argv[2])).serve_forever()
