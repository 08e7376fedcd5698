/*
 * Stand-in for the modem lines of the scanner's serial cable (LD_PRELOAD library).
 * A pseudo-terminal has no DTR/RTS/CTS lines, so TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC fail on it
 * with ENOTTY and Mono's SerialPort cannot open it with DtrEnable. When the real ioctl fails that
 * way, this library keeps the line bits itself, so Open, DTR toggling, Write and Read work.
 * A pty also has no parity: the kernel drops PARENB and glibc's tcsetattr then fails with EINVAL,
 * so for a pty slave that failure is reported as success (the other settings were applied).
 * Build: gcc -shared -fPIC -o ptymodem.so ptymodem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

static int modem_bits = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY && arg) {
        int *bits = (int *)arg;
        switch (request) {
        case TIOCMGET: *bits = modem_bits; return 0;
        case TIOCMSET: modem_bits = *bits; return 0;
        case TIOCMBIS: modem_bits |= *bits; return 0;
        case TIOCMBIC: modem_bits &= ~*bits; return 0;
        }
    }
    return ret;
}

int tcsetattr(int fd, int optional_actions, const struct termios *termios_p)
{
    static int (*real_tcsetattr)(int, int, const struct termios *) = 0;
    struct stat st;
    int ret;

    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    ret = real_tcsetattr(fd, optional_actions, termios_p);
    /* Unix98 pty slaves have the major numbers 136 to 143. */
    if (ret == -1 && errno == EINVAL && fstat(fd, &st) == 0 && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143)
        return 0;
    return ret;
}
