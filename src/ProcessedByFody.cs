/// <summary>
/// Holds the Fody and Costura version strings as compile-time constants.
/// </summary>
internal class ProcessedByFody {
  internal const string FodyVersion = "3.2.16.0";
  internal const string Costura = "3.1.6.0";
}
