/*
 * Enumerates transport kinds Polling through HtmlFile as 0 to 6, with Default last at 7.
 */
namespace A {
    public enum QMR {
        Polling = 0,
        WebSocket = 1,
        Flashsocket = 2,
        XHRPolling = 3,
        JSONP = 4,
        JSONPPolling = 5,
        HtmlFile = 6,
        Default = 7
    }
}
