/*
 * Unity component that holds a single serialized string, linkText.
 */
using UnityEngine;

public class NGUILinkText : MonoBehaviour
{
    public string linkText;                                                             
}
