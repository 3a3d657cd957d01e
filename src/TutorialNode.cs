/*
 * Holds the references for one tutorial page: title holder, title and subtitle texts, and picture.
 */
using UnityEngine;

public class TutorialNode : MonoBehaviour
{
    public GameObject _titlesNode;
    public TextMesh _title;
    public TextMesh _subTitle;
    public SpriteRenderer _sprite;
}
