/*
 * Checks DifferentialData.CalculateDifferential against hand-built version tables. Data turns each
 * size array into one version entry with zeroed CRCs of the same length, and each test asserts the
 * per-bundle list, byte sum and bundle count returned for a starting version.
 */
using System.Collections.Generic;
using ABDM;
using UnityEngine;
using Xunit;

public class DifferentialTests : SceneTest
{
    static ABDifferentialData Data(params uint[][] sizes)
    {
        var data = ScriptableObject.CreateInstance<ABDifferentialData>();
        foreach (uint[] s in sizes)
            data.DifferentialSize.Add(new ABDifferentialData.ABDifferential { bundleSize = new List<uint>(s), crc = new List<uint>(new uint[s.Length]) });
        return data;
    }

    [Fact]
    public void AtTheLastVersionNothingIsCounted()
    {
        // With two entries and starting version 1, there is no bundles list and the sum is 0.
        DifInfo di = DifferentialData.CalculateDifferential(Data(new uint[] { 10 }, new uint[] { 20 }), 1);
        Assert.Null(di.bundles);
        Assert.Equal(0u, di.sumSize);
    }

    [Fact]
    public void ASingleVersionCountsAsAFreshInstallUntilVersionZeroIsStored()
    {
        ABDifferentialData data = Data(new uint[] { 10, 30 });
        DifInfo fresh = DifferentialData.CalculateDifferential(data, 0);
        Assert.Equal(40u, fresh.sumSize);
        Assert.Equal(2u, fresh.count);

        // Once AssetVersion 0 is stored in PlayerPrefs, the same call sums nothing.
        PlayerPrefs.SetInt("AssetVersion", 0);
        Assert.Equal(0u, DifferentialData.CalculateDifferential(data, 0).sumSize);
    }

    [Fact]
    public void FromVersionZeroTheNewestNonZeroSizeWins()
    {
        ABDifferentialData data = Data(new uint[] { 100, 10, 7 }, new uint[] { 0, 20, 0 }, new uint[] { 50, 0, 0 });
        DifInfo di = DifferentialData.CalculateDifferential(data, 0);
        // Per bundle, the newest non-zero size is taken: 50 from the third entry, 20 from the
        // second and 7 from the first, giving 77 over 3 bundles. From version 1, only the third
        // entry's 50 counts.
        Assert.Equal(new List<uint> { 50, 20, 7, 0 }, di.bundles);
        Assert.Equal(77u, di.sumSize);
        Assert.Equal(3u, di.count);

        DifInfo fromOne = DifferentialData.CalculateDifferential(data, 1);
        Assert.Equal(50u, fromOne.sumSize);
        Assert.Equal(1u, fromOne.count);
    }
}
