/*
 * Internal result interface adding a callback identifier to IResult.
 */
namespace Facebook.Unity
{
  internal interface IInternalResult : IResult
  {
    string CallbackId { get; }
  }
}
