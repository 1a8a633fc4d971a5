# HomeScene and GameObject: find game objects in the open scene and move them.
def raise_models(scene, height):
    for gameObject in scene.FindGameObjectsByType(GameObjectTypes.Model):
        translation = gameObject.Translation
        translation.Y = translation.Y + height
        print("%s now at %s" % (gameObject.Name, gameObject.Translation))
    scene.Save()
