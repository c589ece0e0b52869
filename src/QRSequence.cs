using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Listens for a fixed button-index sequence and opens the QR scanner when it is entered.
/// </summary>
public class QRSequence : MonoBehaviour {

    private List<int> pressed;
    private List<int> sequence;

    public QRSequence()
    {
        pressed = new List<int>();
        sequence = new List<int>()
        {
            1, 2, 1, 0, 1, 3, 0
        };
    }

    private void Start()
    {
        
    }

    void Update () {
		
	}

    public void Pressed(int i)
    {
        pressed.Add(i);
        // Checked once as many presses as sequence entries are stored; every position must match
        // in order, and the next press starts a new entry.
        if(pressed.Count == sequence.Count)
        {
            bool ok = true;
            for (int k = 0; k < pressed.Count; k++)
            {
                if (pressed[k] != sequence[k])
                {
                    ok = false;
                }
            }
            pressed.Clear();

            if(ok)
            {
                BedroomUI.Instance.ButtonOpenQR();
            }
        }
    }
}
