# Gets the object that runs calls on the editor's user interface thread.
sync = SynchronizationObject.Get()
