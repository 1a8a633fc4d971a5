// Glass fragment program: the environment cube map mixed over the colour map by a fresnel term.
#version 120

uniform sampler2D _colourMap1;
uniform samplerCube _envMap1;
uniform vec3 _light0Position;
uniform float _fresnelPower;
uniform float _fresnelBias;
uniform float _fresnelScale;

varying vec3 v_worldPos;
varying vec3 v_normal;
varying vec2 v_texCoord;

void main()
{
    vec4 colour = texture2D(_colourMap1, v_texCoord);
    vec3 n = normalize(v_normal);
    vec3 e = normalize(v_worldPos - _light0Position);
    float fresnel = clamp(_fresnelBias + _fresnelScale * pow(1.0 + dot(e, n), _fresnelPower), 0.0, 1.0);
    vec3 env = textureCube(_envMap1, reflect(e, n)).rgb;
    gl_FragColor = vec4(mix(colour.rgb, env, fresnel), max(colour.a, fresnel));
}
