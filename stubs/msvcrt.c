/* Stand-in for the two console functions of the Windows C runtime (msvcrt.dll) that src/Program.cs
 * calls, for machines with no Windows. On a terminal, line buffering and echo are off only while a
 * function looks at the keyboard, and the terminal's own settings are put back after it. */
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

/* Turns line buffering and echo off on a terminal; returns 0 where standard input is none. */
static int raw_mode(struct termios *saved)
{
    struct termios raw;

    if (tcgetattr(STDIN_FILENO, saved) != 0)
        return 0;
    raw = *saved;
    raw.c_lflag &= ~(ICANON | ECHO);
    raw.c_cc[VMIN] = 1;
    raw.c_cc[VTIME] = 0;
    tcsetattr(STDIN_FILENO, TCSANOW, &raw);
    return 1;
}

/* 1 when a key is waiting on standard input, without taking it; 0 when none is. From a pipe it
 * counts the bytes waiting, so end of input is no key. */
int _kbhit(void)
{
    struct termios saved;
    int terminal = raw_mode(&saved);
    int waiting = 0;

    if (ioctl(STDIN_FILENO, FIONREAD, &waiting) != 0)
        waiting = 0;
    if (terminal)
        tcsetattr(STDIN_FILENO, TCSANOW, &saved);
    return waiting > 0;
}

/* Waits for one key and returns it, without echo; -1 at end of input. */
int _getch(void)
{
    struct termios saved;
    int terminal = raw_mode(&saved);
    unsigned char key;
    ssize_t got = read(STDIN_FILENO, &key, 1);

    if (terminal)
        tcsetattr(STDIN_FILENO, TCSANOW, &saved);
    return got == 1 ? key : -1;
}
