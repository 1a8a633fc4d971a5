# Moves the editor camera up by one unit and looks at the origin.
camera = CameraManager.SceneCamera
position = camera.Position
position.Y = position.Y + 1
camera.Position = position
