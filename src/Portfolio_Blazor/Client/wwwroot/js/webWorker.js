// Multi threading: each value goes to one of a small pool of dedicated Web Workers (worker.js),
// which counts up to it and times the work; the answer reaches .NET through Process.
const workerPool = [];
const workerAnswers = new Map();
let workerCalls = 0;

function webWorker(dotnetRef, value) {
    if (workerPool.length === 0) {
        const size = Math.min(Math.max(navigator.hardwareConcurrency || 2, 2), 4);
        for (let i = 0; i < size; i++) {
            const worker = new Worker("js/worker.js");
            worker.onmessage = event => {
                const ref = workerAnswers.get(event.data.id);
                workerAnswers.delete(event.data.id);
                ref.invokeMethodAsync("Process", event.data.value, event.data.microseconds);
            };
            workerPool.push(worker);
        }
    }
    const id = ++workerCalls;
    workerAnswers.set(id, dotnetRef);
    workerPool[id % workerPool.length].postMessage({ id, value });
}
