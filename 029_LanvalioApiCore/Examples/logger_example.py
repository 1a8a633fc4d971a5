# Logger: write messages to a log file.
logger = Logger(PathUtilities.ProjectPath + "/example.log")
logger.ClearLog()
logger.LogInfo("Started")
logger.LogWarning("Something to look at")
logger.LogError("Something went wrong")
