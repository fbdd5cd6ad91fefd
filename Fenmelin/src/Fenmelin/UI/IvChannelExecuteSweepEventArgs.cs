using System;

namespace Fenmelin.UI {
   /// <summary>Event arguments for an IV sweep request gets initiated via channel hot-track button.</summary>
   public class IvChannelExecuteSweepEventArgs : EventArgs {
      public readonly int OneBasedChannel;
      public readonly IvSweepParameterSet ParameterSet;

      public IvChannelExecuteSweepEventArgs ( int oneBasedChannel, IvSweepParameterSet set ) {
         OneBasedChannel = oneBasedChannel;
         // The handler gets its own snapshot, so later edits to the caller's set do not change a
         // queued sweep.
         ParameterSet = set.Clone ();
      }
   }
}
