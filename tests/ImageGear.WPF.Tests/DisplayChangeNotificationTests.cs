using System.Collections.Generic;
using System.ComponentModel;
using ImageGear.Core;
using ImageGear.Display;
using Xunit;

namespace ImageGear.WPF.Tests
{
	// The WPF page view (118) redraws when the DICOM summary LUT it shows changes an entry and when
	// its display's channels change (PageView.6.cs listens to PropertyChanged on both); the
	// notifications themselves need no WPF, so they run here.
	public class DisplayChangeNotificationTests
	{
		[Fact]
		public void LutTellsOfEachChangedEntry()
		{
			ImGearFullLUT lut = new ImGearFullLUT(8, false, 8, false);
			List<string> changes = new List<string>();
			lut.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

			lut[3] = 200;

			Assert.Equal(new[] { "Item[]" }, changes);
			Assert.Equal(200, lut[3]);
		}

		[Fact]
		public void ChannelsTellOfNewChannelsAndOfAChannelShownOrHidden()
		{
			ImGearDisplayChannels channels = new ImGearDisplayChannels();
			int collectionChanges = 0;
			channels.PropertyChanged += (sender, e) => collectionChanges++;
			ImGearDisplayChannel channel = new ImGearDisplayChannel();
			channels.Add(channel);
			Assert.Equal(1, collectionChanges);

			int channelChanges = 0;
			channel.PropertyChanged += (sender, e) => channelChanges++;
			// A channel is shown at first: showing it again changes nothing, hiding it does.
			channel.Visible = true;
			Assert.Equal(0, channelChanges);
			channel.Visible = false;
			Assert.Equal(1, channelChanges);

			channels.Remove(channel);
			Assert.Equal(2, collectionChanges);
		}
	}
}
