# Converters: turn angles between radians and degrees.
print(Converters.RadToDeg(3.14159265))
print(Converters.DegToRad(90))
