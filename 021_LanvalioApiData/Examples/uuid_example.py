# Uuid: check a string and make a Uuid from it.
text = "12345678-9ABCDEF0-12345678-9ABCDEF0"
if Uuid.IsValid(text):
    print(Uuid.Create(text))
else:
    print("'%s' is not a uuid" % text)
