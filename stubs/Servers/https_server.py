# Stand-in for the suite's update server: serves FOLDER at https://downloads.example/ (a hosts line
# points the name at 127.0.0.1) with the stand-in certificate that the README's setup makes.
# Usage: python3 https_server.py FOLDER
import functools
import http.server
import ssl
import sys

context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain("/usr/local/share/ca-certificates/suite-standins.crt", "/etc/ssl/private/suite-standins.key")
handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=sys.argv[1])
server = http.server.ThreadingHTTPServer(("127.0.0.1", 443), handler)
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()
