/* Stand-in for the phone's clock. On a device, game time and the wall clock run together; the
 * player runs frames faster than real time, so the game's own timers that read the wall clock
 * (DateTime.UtcNow: buffs, fur cycles, catnip, fuel, ad cooldowns) would not move. Loaded with
 * LD_PRELOAD by the player, this makes the wall clock read the time at start plus the game time
 * that the host sets each frame (deviceclock_set). Without a set, it is the real clock. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <sys/time.h>
#include <time.h>

static struct timespec start;
static volatile long long game_ns = -1;

static int (*real_clock_gettime)(clockid_t, struct timespec *);

__attribute__((constructor)) static void init(void)
{
	real_clock_gettime = (int (*)(clockid_t, struct timespec *))dlsym(RTLD_NEXT, "clock_gettime");
	real_clock_gettime(CLOCK_REALTIME, &start);
}

void deviceclock_set(double seconds) { game_ns = (long long)(seconds * 1e9); }

int clock_gettime(clockid_t id, struct timespec *ts)
{
	if (!real_clock_gettime) init();
	if (game_ns < 0 || (id != CLOCK_REALTIME && id != CLOCK_REALTIME_COARSE)) return real_clock_gettime(id, ts);
	long long ns = start.tv_nsec + game_ns;
	ts->tv_sec = start.tv_sec + ns / 1000000000;
	ts->tv_nsec = ns % 1000000000;
	return 0;
}

int gettimeofday(struct timeval *tv, void *tz)
{
	struct timespec ts;
	clock_gettime(CLOCK_REALTIME, &ts);
	tv->tv_sec = ts.tv_sec;
	tv->tv_usec = ts.tv_nsec / 1000;
	return 0;
}
