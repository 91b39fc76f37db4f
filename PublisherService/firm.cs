/*
 * Shared static settings: the service's internal name, its display name and a fixed list of port
 * numbers.
 */
using System;

namespace PublisherService
{
    public static class Firm
    {
        public static String PUBLISHER_SERVICE_NAME = "PublisherService";
        public static String PUBLISHER_SERVICE_DISPLAY_NAME = "Publisher Dienste";

        public static int[] PUBLISHER_PORTS = new int[] {7777, 9233, 7667, 9099, 16054, 17567, 18192, 22052, 33975 };
    }
}
