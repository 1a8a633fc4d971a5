namespace Home.Scripting.Data
{
  /// <summary>
  /// Takes the ConstructorInfo that .NET reflection provides and pulls out pertinent data.  Allows deeper data to be collected.
  /// </summary>
  public class ConstructorData : MethodData
  {
    #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ConstructorData"/> class.
      /// </summary>
      public ConstructorData()
      {
      }

    #endregion
  }
}
