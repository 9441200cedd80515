/*
 * Holds one mail entry's icon, text, receive button and copy button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailItem : MonoBehaviour
{
    public Image Tile;
    public Text Content;
    public Button Receive;
    public Button Copy;

    public void UpdateDataVoid()
    {
        
    }
    
}
