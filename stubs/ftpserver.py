# FTP 服务器替身：用 Debian 的 python3-pyftpdlib 在 127.0.0.1 上提供一个目录，一个用户可读，匿名也可读。
# 用法（Debian 自带的 python3）：/usr/bin/python3 stubs/ftpserver.py <目录> <端口> <用户> <密码>
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    auth_failed_timeout = 0  # 登录失败立即回答，不等 3 秒

    # 常见 FTP 服务器在 ASCII 模式下也回答 SIZE，Mono 的 FtpWebRequest 在切到二进制前就发 SIZE
    def ftp_SIZE(self, path):
        mode, self._current_type = self._current_type, 'i'
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = mode


folder, port, user, pwd = sys.argv[1:5]
Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user(user, pwd, folder)
Handler.authorizer.add_anonymous(folder)
FTPServer(("127.0.0.1", int(port)), Handler).serve_forever()
