using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class DailiesTests
{
    [Fact]
    public void FlagsSurviveASaveAndResetOnANewDate()
    {
        var dailies = new Dailies { HasAskedAFriend = true, UnlimitedFlipTokenGiftCounter = 2 };
        var stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, dailies);
        stream.Position = 0;
        var loaded = (Dailies)new BinaryFormatter().Deserialize(stream);
        Assert.True(loaded.HasAskedAFriend);
        Assert.Equal(2, loaded.UnlimitedFlipTokenGiftCounter);

        typeof(Dailies).GetField("_lastKnownDate", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(loaded, DateTime.Today.AddDays(-1));
        Assert.False(loaded.HasAskedAFriend);
        Assert.Equal(0, loaded.UnlimitedFlipTokenGiftCounter);
    }
}
