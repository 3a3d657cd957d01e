/*
 * Plain holders for the renderers and labels that GameResultsScreen fills: one header, plus one
 * row per player.
 */
using UnityEngine;

// header
public class GameResultsHeader : MonoBehaviour
{
	public SpriteRenderer _background;
	public TextMesh _titleLabel;
}

// item for character + bullet
public class GameResultsItem : MonoBehaviour
{
	public SpriteRenderer _background;
	public SpriteRenderer _characterFace;
	public TextMesh _characterName;
	public SpriteRenderer _bulletIcon;
	public TextMesh _missLabel;
}
