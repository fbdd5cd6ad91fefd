/*
 * Event data for edited sweep parameters, holding a memberwise copy so later changes to the
 * caller's set leave it unchanged.
 */
using System;

namespace Fenmelin.UI {
   public class IvChannelParametersChangedEventArgs : EventArgs {
      public readonly bool CopyToAllChannels;
      public readonly IvSweepParameterSet ParameterSet;

      public IvChannelParametersChangedEventArgs ( bool copyToAllChannels, IvSweepParameterSet set ) {
         CopyToAllChannels = copyToAllChannels;
         ParameterSet = set.Clone ();
      }
   }
}
