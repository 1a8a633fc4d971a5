// Model fragment program: colour map lit by light 0 and the ambient colour, with a specular term
// scaled by the specular map.
#version 120

uniform sampler2D _colourMap1;
uniform sampler2D _specularMap1;
uniform vec3 _light0Position;
uniform vec3 _light0Colour;
uniform vec3 _lightAmbient;

varying vec3 v_worldPos;
varying vec3 v_normal;
varying vec2 v_texCoord;

void main()
{
    vec4 colour = texture2D(_colourMap1, v_texCoord);
    vec3 n = normalize(v_normal);
    vec3 l = normalize(_light0Position - v_worldPos);
    float diffuse = abs(dot(n, l));
    vec3 h = l;
    float spec = pow(max(dot(n, h), 0.0), 32.0);
    vec3 lit = colour.rgb * (_lightAmbient + _light0Colour * diffuse) + texture2D(_specularMap1, v_texCoord).rgb * spec * _light0Colour;
    gl_FragColor = vec4(lit, colour.a);
}
