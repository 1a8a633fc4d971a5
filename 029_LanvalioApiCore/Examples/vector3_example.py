# Vector3: build vectors and combine them.
a = Vector3(1, 2, 3)
b = Vector3(4, 5, 6)
print(a + b)
print(b - a)
print(a * 2)
print(a * b)
print(-a)
