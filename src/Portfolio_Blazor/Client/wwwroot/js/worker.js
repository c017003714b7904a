// A dedicated Web Worker of webWorker.js: counts up to the value it is given and times it.
onmessage = event => {
    const start = performance.now();
    let count = 0;
    for (let i = 0; i < event.data.value; i++) count++;
    const microseconds = Math.round((performance.now() - start) * 1000);
    postMessage({ id: event.data.id, value: count, microseconds });
};
