/*
 * Each call switches between two label states, pointing one label at a CSV line and setting the
 * other label's text through the localisation manager's GetLater.
 */
using UnityEngine;

public class TestLoc : MonoBehaviour
{
    public UILocLabelText labelGetTest;
    public UILocLabelText labelGetLaterTest;

    bool testA = false;
	public void TestStrings()
    {
        if (testA)
        {
            labelGetTest.SetCSVLineNo(7);
            labelGetLaterTest.textLabel.text = LocManager.instance.GetLater("Naughty, not localising your strings");
        }
        else
        {
            labelGetTest.SetCSVLineNo(2);
            labelGetLaterTest.textLabel.text = LocManager.instance.GetLater("This debug thinggg");
        }
            
        // The flag is flipped after use, so the first call takes the line-2 branch.
        testA = !testA;
    }
}
