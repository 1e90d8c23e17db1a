// The gold and gem pick-up effects and the obelisk pulse, on the example's scene.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PickupEffectTests
{
    /// <summary>
    /// This reads a private instance field by name through reflection. If the name is wrong,
    /// GetField gives null and the GetValue call then throws.
    /// </summary>
    static T Pool<T>(object controller, string field)
    {
        return (T)controller.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
    }

    static void BuildScene()
    {
        // Seed 35 fixes the random choices for every test in this class.
        UnityEngine.Random.InitState(35);
        Program.BuildScene(GameManager.GameMode.Main);
    }

    [Fact]
    public void CoinsCreditTheirGoldOnArrivalAndShowTheTotal()
    {
        BuildScene();
        Program._gold.CreateCoin(100, PlayUIController._sharedInstance._goldText.transform);
        // 100 gold lights 40 coins while 5 gold lights 5, and both amounts are credited in full
        // once the coins arrive.
        Assert.Equal(40, Pool<GameObject[]>(Program._gold, "_coinObj").Count(coin => coin.activeSelf));
        HostLoop.Run(2);
        Assert.Equal(100, GameManager._sharedIntance._goldCount);
        Assert.Equal("100", PlayUIController._sharedInstance._goldText.text);
        Assert.DoesNotContain(Pool<GameObject[]>(Program._gold, "_coinObj"), coin => coin.activeSelf);

        BuildScene();
        Program._gold.CreateCoin(5, PlayUIController._sharedInstance._goldText.transform);
        Assert.Equal(5, Pool<GameObject[]>(Program._gold, "_coinObj").Count(coin => coin.activeSelf));
        HostLoop.Run(2);
        Assert.Equal(5, GameManager._sharedIntance._goldCount);
    }

    [Fact]
    public void GemsShowTheGameManagersCountOnArrivalAndFreeTheirImages()
    {
        BuildScene();
        GameManager._sharedIntance._timeTrialGemCount[1] = 3;
        Program._gem.CreateGem(1, 3, PlayUIController._sharedInstance._timeTrialGemText[1].transform);
        Image[] images = Pool<Image[]>(Program._gem, "_gemImage");
        // One image is enabled per gem, and all of them are disabled again after arrival.
        Assert.Equal(3, images.Count(image => image.enabled));
        HostLoop.Run(2);
        Assert.Equal("3", PlayUIController._sharedInstance._timeTrialGemText[1].text);
        Assert.DoesNotContain(images, image => image.enabled);
    }

    [Fact]
    public void ObeliskEmissionFollowsTheCosinePulse()
    {
        BuildScene();
        for (int frame = 1; frame <= 60; frame++)
        {
            HostLoop.Step();
            float t = frame * HostLoop.FrameTime;
            // The expected value at frame n is (1 + cos 3t) / 2, with t = n times the fixed frame
            // time, checked to three decimal places. It falls from near 1 to 0 when 3t reaches pi.
            Assert.Equal((1 + System.Math.Cos(3 * t)) / 2, Program._obelisk.sharedMaterial.GetFloat("_EmissionPower"), 3);
        }
    }
}
