// Flappy: the game is drawn in #flappy over the sky and ground of canvas#background. Click, tap
// or space flaps; passing a pipe adds 1 to #score; hitting a pipe or the ground starts again at 0.
function Flappy() {
    const area = document.getElementById("flappy");
    const background = document.getElementById("background");
    const score = document.getElementById("score");
    if (!area || !background || area.dataset.running) return;
    area.dataset.running = "on";

    const canvas = document.createElement("canvas");
    canvas.style.width = "100%";
    canvas.style.height = "100%";
    area.appendChild(canvas);
    const context = canvas.getContext("2d");
    const gravity = 0.35, flapSpeed = -6.5, speed = 2.5, gap = 150, pipeWidth = 60, ground = 30;
    let bird, pipes, points, frame, started;

    const size = () => {
        canvas.width = background.width = area.clientWidth;
        canvas.height = background.height = area.clientHeight;
        const sky = background.getContext("2d");
        sky.fillStyle = "#70c5ce";
        sky.fillRect(0, 0, background.width, background.height);
        sky.fillStyle = "#ded895";
        sky.fillRect(0, background.height - ground, background.width, ground);
    };
    const restart = () => {
        bird = { x: 60, y: canvas.height / 2, speed: 0, radius: 12 };
        pipes = [];
        points = 0;
        frame = 0;
        started = false;
        score.textContent = 0;
    };
    const flap = event => {
        event.preventDefault();
        started = true;
        bird.speed = flapSpeed;
    };
    const hit = () => {
        if (bird.y + bird.radius > canvas.height - ground) return true;
        return pipes.some(pipe => bird.x + bird.radius > pipe.x && bird.x - bird.radius < pipe.x + pipeWidth
            && (bird.y - bird.radius < pipe.top || bird.y + bird.radius > pipe.top + gap));
    };
    const draw = () => {
        context.clearRect(0, 0, canvas.width, canvas.height);
        context.fillStyle = "#3b8f3b";
        for (const pipe of pipes) {
            context.fillRect(pipe.x, 0, pipeWidth, pipe.top);
            context.fillRect(pipe.x, pipe.top + gap, pipeWidth, canvas.height - ground - pipe.top - gap);
        }
        context.fillStyle = "#f7d038";
        context.beginPath();
        context.arc(bird.x, bird.y, bird.radius, 0, 2 * Math.PI);
        context.fill();
    };
    const step = () => {
        if (!document.body.contains(area)) return;
        if (canvas.width !== area.clientWidth || canvas.height !== area.clientHeight) {
            size();
            restart();
        }
        if (started) {
            bird.speed += gravity;
            bird.y = Math.max(bird.radius, bird.y + bird.speed);
            if (frame++ % 90 === 0) {
                pipes.push({ x: canvas.width, top: 40 + Math.random() * (canvas.height - ground - gap - 80), passed: false });
            }
            for (const pipe of pipes) {
                pipe.x -= speed;
                if (!pipe.passed && pipe.x + pipeWidth < bird.x - bird.radius) {
                    pipe.passed = true;
                    score.textContent = ++points;
                }
            }
            pipes = pipes.filter(pipe => pipe.x + pipeWidth > 0);
            if (hit()) restart();
        }
        draw();
        requestAnimationFrame(step);
    };

    area.addEventListener("pointerdown", flap);
    document.addEventListener("keydown", event => {
        if (event.code === "Space" && document.body.contains(area) && !/INPUT|TEXTAREA/.test(event.target.tagName)) flap(event);
    });
    size();
    restart();
    requestAnimationFrame(step);
}
