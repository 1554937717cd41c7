namespace Ixdador.Memoization
{
	/// <summary>
	/// Tells whether the watched state was written since a token read from WriterSeqNum.
	/// </summary>
	public interface IStateMonitor
	{
		bool AnyWritersSince( object seqNum );

		object WriterSeqNum { get; }
	}
}
