using System.Collections;

public class City {
    public static Queue events;                     // queue containing new events
    public static Queue eventResults;               // queue containing event results

    /// <summary>
    /// Must run before anything enqueues; the 10 is only an initial capacity, not a limit.
    /// </summary>
    public static void initializeCityQueues() {
        events = new Queue(10);
        eventResults = new Queue(10);
    }
}
