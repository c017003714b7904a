// Fades out and removes the loading splash once the layout has rendered.
function Evaporate() {
    const splash = document.getElementById("splash");
    if (!splash) return;
    splash.classList.add("evaporate");
    setTimeout(() => splash.remove(), 500);
}

// The story on About: wheel and touch on its container move the chapters (Index handles the
// events), so the page itself must not scroll there.
function initialization() {
    const container = document.querySelector(".main-container");
    if (!container) return;
    const stop = e => e.preventDefault();
    container.addEventListener("wheel", stop, { passive: false });
    container.addEventListener("touchmove", stop, { passive: false });
}
