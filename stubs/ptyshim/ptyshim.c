/* ptyshim: LD_PRELOAD stand-in for the modem-control lines of a real serial device.
 * Mono's SerialPort sets/reads DTR and RTS with ioctl TIOCMBIS/TIOCMBIC/TIOCMGET/TIOCMSET;
 * a pseudo-terminal has no modem lines and answers ENOTTY, so Open() fails. On a tty where
 * the real ioctl fails that way, this library accepts the call (TIOCMGET reads no lines set).
 * Build: gcc -shared -fPIC -O2 -o libptyshim.so ptyshim.c -ldl ; run with LD_PRELOAD=<abs path>. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, req);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    r = real(fd, req, arg);
    if (r == -1 && (errno == ENOTTY || errno == EINVAL) && isatty(fd)
        && (req == TIOCMBIS || req == TIOCMBIC || req == TIOCMGET || req == TIOCMSET)) {
        if (req == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return r;
}
