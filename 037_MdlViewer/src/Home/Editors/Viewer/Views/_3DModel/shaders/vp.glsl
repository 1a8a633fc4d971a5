// Model vertex program. Matrices arrive as four row vectors (row-vector convention: p * M).
#version 120

uniform vec4 _world[4];
uniform vec4 _viewProjection[4];

attribute vec3 IN_position;
attribute vec3 IN_normal;
attribute vec2 IN_texCoord;

varying vec3 v_worldPos;
varying vec3 v_normal;
varying vec2 v_texCoord;

vec4 mulRows(vec4 p, vec4 m[4])
{
    return p.x * m[0] + p.y * m[1] + p.z * m[2] + p.w * m[3];
}

void main()
{
    vec4 worldPos = mulRows(vec4(IN_position, 1.0), _world);
    v_worldPos = worldPos.xyz;
    v_normal = mulRows(vec4(IN_normal, 0.0), _world).xyz;
    v_texCoord = IN_texCoord;
    gl_Position = mulRows(worldPos, _viewProjection);
}
