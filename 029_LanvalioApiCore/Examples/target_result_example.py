# TargetResult: the result codes of Target Manager operations.
result = TargetResult.TARGET_NOT_CONNECTED
if result != TargetResult.SUCCEEDED:
    print("Failed: " + str(result))
