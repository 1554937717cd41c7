/*
 * Lets callers detect writes to shared state. A caller reads WriterSeqNum as a token and later
 * passes it to AnyWritersSince, which reports a write once UpdateState has raised the counter
 * above that token. ConstantStateMonitor never changes, so only a null token counts as a write.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Ixdador.Memoization
{
	[SuppressMessage( "Microsoft.Performance", "CA1812" )]
	[SuppressMessage( "Microsoft.Design", "CA1034" )]
	public sealed class SimpleStateMonitor : IStateMonitor
	{
		private const int NO_WRITERS = 1;
		private const int NEED_UPDATE = 0;

		private int latest;
		private volatile int seqNum;

		public SimpleStateMonitor() : this( true ) { }

		public SimpleStateMonitor( bool hasState ) {
			this.latest = hasState ? NO_WRITERS : NEED_UPDATE;
			this.seqNum = NO_WRITERS;
		}

		public void UpdateState() {
			// CompareExchange returns the prior value. With hasState false, the first call only
			// sets latest to 1; each later call increments seqNum, so a token of 1 becomes stale
			// at 2.
			if( Interlocked.CompareExchange( ref latest, NO_WRITERS, NEED_UPDATE ) == NO_WRITERS ) {
				Interlocked.Increment( ref seqNum );
			}
		}

		public bool AnyWritersSince( object seqNum ) {
			return seqNum == null || (int) seqNum < this.seqNum;
		}

		public object WriterSeqNum {
			get {
				return seqNum;
			}
		}
	}

	public sealed class ConstantStateMonitor : IStateMonitor
	{
		public static readonly ConstantStateMonitor Value = new ConstantStateMonitor();

		public bool AnyWritersSince( object seqNum ) {
			return seqNum == null;
		}

		public object WriterSeqNum {
			get {
				return this;
			}
		}
	}
}
