# PathUtilities: find the project and the install root.
print(PathUtilities.ProjectPath)
print(PathUtilities.LanvalioInstallRoot)
