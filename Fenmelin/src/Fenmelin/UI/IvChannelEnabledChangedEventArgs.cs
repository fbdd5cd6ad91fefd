/*
 * Event data carrying a one-based channel number and whether that channel is now enabled, both
 * fixed at construction.
 */
using System;

namespace Fenmelin.UI {
   public class IvChannelEnabledChangedEventArgs : EventArgs {
      public readonly int OneBasedChannel;
      public readonly bool IsEnabled;

      public IvChannelEnabledChangedEventArgs ( int oneBasedChannel, bool isEnabled ) {
         OneBasedChannel = oneBasedChannel;
         IsEnabled = isEnabled;
      }
   }
}
