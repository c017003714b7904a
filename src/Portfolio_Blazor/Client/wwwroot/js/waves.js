// Waves: three animated waves drawn by a fragment shader in canvas#waves, sized to its container.
function Waves() {
    const canvas = document.getElementById("waves");
    const gl = canvas && canvas.getContext("webgl");
    if (!gl) return;

    const vertexSource = `
        attribute vec2 position;
        void main() { gl_Position = vec4(position, 0.0, 1.0); }`;
    const fragmentSource = `
        precision mediump float;
        uniform float time;
        uniform vec2 size;
        void main() {
            vec2 uv = gl_FragCoord.xy / size;
            vec3 color = vec3(0.05, 0.07, 0.2);
            for (int i = 1; i <= 3; i++) {
                float layer = float(i);
                float height = 0.75 - 0.18 * layer + 0.06 * sin(uv.x * (4.0 + layer * 2.0) + time * (0.6 + 0.3 * layer));
                color = mix(color, vec3(0.15 * layer, 0.3 + 0.15 * layer, 0.9), smoothstep(0.005, -0.005, uv.y - height) * 0.5);
            }
            gl_FragColor = vec4(color, 1.0);
        }`;
    const compile = (type, source) => {
        const shader = gl.createShader(type);
        gl.shaderSource(shader, source);
        gl.compileShader(shader);
        return shader;
    };
    const program = gl.createProgram();
    gl.attachShader(program, compile(gl.VERTEX_SHADER, vertexSource));
    gl.attachShader(program, compile(gl.FRAGMENT_SHADER, fragmentSource));
    gl.linkProgram(program);
    gl.useProgram(program);

    gl.bindBuffer(gl.ARRAY_BUFFER, gl.createBuffer());
    gl.bufferData(gl.ARRAY_BUFFER, new Float32Array([-1, -1, 1, -1, -1, 1, 1, 1]), gl.STATIC_DRAW);
    const position = gl.getAttribLocation(program, "position");
    gl.enableVertexAttribArray(position);
    gl.vertexAttribPointer(position, 2, gl.FLOAT, false, 0, 0);
    const time = gl.getUniformLocation(program, "time");
    const size = gl.getUniformLocation(program, "size");

    const draw = now => {
        if (!document.body.contains(canvas)) return;
        canvas.width = canvas.clientWidth;
        canvas.height = canvas.clientHeight;
        gl.viewport(0, 0, canvas.width, canvas.height);
        gl.uniform1f(time, now / 1000);
        gl.uniform2f(size, canvas.width, canvas.height);
        gl.drawArrays(gl.TRIANGLE_STRIP, 0, 4);
        requestAnimationFrame(draw);
    };
    requestAnimationFrame(draw);
}
