/* Stand-in for WININET.DLL, built off Windows as WININET.DLL beside the program.
 * InternetGetConnectedState is real: it reports whether a network interface other than
 * loopback is up. Dialling and hanging up stand in for the dial-up device: they report
 * success and say so on standard error. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stdio.h>

int InternetGetConnectedState(unsigned int *flags, unsigned int reserved)
{
    struct ifaddrs *list, *it;
    int up = 0;

    if (flags)
        *flags = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (it = list; it; it = it->ifa_next)
        if ((it->ifa_flags & IFF_UP) && !(it->ifa_flags & IFF_LOOPBACK))
            up = 1;
    freeifaddrs(list);
    return up;
}

int InternetAutodial(unsigned int flags, void *parent)
{
    fprintf(stderr, "WININET stand-in: dialling the default connection\n");
    return 1;
}

int InternetAutoDialHangup(unsigned int reserved)
{
    fprintf(stderr, "WININET stand-in: hanging up the connection\n");
    return 1;
}
