# Stand-in for the suite's mail server at mail.vendor.example:26 (a hosts line points the name at
# 127.0.0.1): takes mail only after STARTTLS, with the stand-in certificate that the README's
# setup makes, lets the sender log in, and prints each message it takes. It lets TLS 1.0 in, the
# only version that Mono's SmtpClient offers.
import asyncio
import ssl
import sys

from aiosmtpd.handlers import Debugging
from aiosmtpd.smtp import SMTP, AuthResult

context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers("DEFAULT@SECLEVEL=0")
context.load_cert_chain("/usr/local/share/ca-certificates/suite-standins.crt", "/etc/ssl/private/suite-standins.key")


def smtp():
    return SMTP(Debugging(sys.stdout), tls_context=context, require_starttls=True,
                authenticator=lambda server, session, envelope, mechanism, login: AuthResult(success=True))


loop = asyncio.new_event_loop()
loop.run_until_complete(loop.create_server(smtp, "127.0.0.1", 26))
loop.run_forever()
