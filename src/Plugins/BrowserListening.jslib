mergeInto(LibraryManager.library, {
    // Sends "hidden" or "visible" to the BrowserListening object on each visibility change.
    BrowserMonitor: function () {
        document.addEventListener("visibilitychange", function () {
            SendMessage("BrowserListening", "onVisibilitychange", document.visibilityState);
        });
    }
});
