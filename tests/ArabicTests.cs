using ArabicSupport;
using UnityEngine;
using UPersian.Components;
using UPersian.Utils;
using Xunit;

public class ArabicTests
{
    [Fact]
    public void ArabicIsShapedAndPutInDisplayOrder()
    {
        // seen + lam-alef + meem: initial seen, final lam-alef ligature, isolated meem, reversed.
        Assert.Equal("\uFEE1\uFEFC\uFEB3", ArabicFixer.Fix("سلام"));
        // reh, qaf, meem then digits: the digits keep their reading order.
        Assert.Equal("25 \uFEE2\uFED7\uFEAD", ArabicFixer.Fix("رقم 25"));
        // harakat are dropped unless shown; a line break keeps each line apart.
        Assert.Equal("\uFEE1\uFEFC\uFEB3", ArabicFixer.Fix("سَلام"));
        Assert.Equal("\uFEE1\uFEFC\uFEB3" + System.Environment.NewLine + "\uFEAD", ArabicFixer.Fix("سلام\nر"));
        Assert.True("سلام".IsRtl());
        Assert.False("hello 25".IsRtl());
    }

    [Fact]
    public void RtlTextShowsTheFixedForm()
    {
        using var game = new Game();
        var text = new GameObject("Title").AddComponent<RtlText>();
        text.text = "سلام";
        Assert.Equal("\uFEE1\uFEFC\uFEB3", text.text);
        Assert.Equal("سلام", text.BaseText);
        text.text = "سلام\nرقم";
        Assert.Equal("\uFEE1\uFEFC\uFEB3" + System.Environment.NewLine + "\uFEE2\uFED7\uFEAD", text.text);
        text.text = "سلام\nرقم\nر";
        Assert.Equal("\uFEE1\uFEFC\uFEB3" + System.Environment.NewLine + "\uFEE2\uFED7\uFEAD" + System.Environment.NewLine + "\uFEAD", text.text);
        text.SetRTLText("ر");
        Assert.Equal("\uFEAD", text.BaseText);
    }
}
