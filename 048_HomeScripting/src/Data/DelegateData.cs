namespace Home.Scripting.Data
{
  /// <summary>
  /// Takes the MethodInfo that .NET reflection provides for delegates and pulls out pertinent data.  Allows deeper data to be collected.
  /// </summary>
  public class DelegateData : MethodData
  { 
    #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="DelegateData"/> class.
      /// </summary>
      public DelegateData()
      {
      }

    #endregion
  }
}
