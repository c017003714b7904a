// Fades out and removes the loading splash once the layout has rendered.
function Evaporate() {
    const splash = document.getElementById("splash");
    if (!splash) return;
    splash.classList.add("evaporate");
    setTimeout(() => splash.remove(), 500);
}
