// Stand-ins for Unity UI (UnityEngine.UI), TextMeshPro (TMPro) and the EasyTween and KdTree<T>
// assets: plain holders of what the game sets, a tween that only shows its object, and a linear
// nearest-item search in place of the tree.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Button : MonoBehaviour {
		public UnityEvent onClick = new UnityEvent();
	}

	public class Image : MonoBehaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}
}

namespace TMPro {
	public class TextMeshProUGUI : MonoBehaviour {
		public string text = string.Empty;
		public Color color = Color.white;
	}
}

public class EasyTween : MonoBehaviour {
	public void OpenObjectAnimation() { gameObject.SetActive(true); }
}

public class KdTree<T> where T : Component {
	List<T> items = new List<T>();
	List<Vector3> positions = new List<Vector3>();

	// The flag is taken and not used.
	public KdTree(bool flag) { }

	public int Count { get { return items.Count; } }

	public void Add(T item) {
		items.Add(item);
		positions.Add(item.transform.position);
	}

	// Takes the items' positions as they are now.
	public void UpdatePositions(float rebuildRatio) {
		positions = items.Select(i => i.transform.position).ToList();
	}

	public void RemoveAll(System.Predicate<T> match) {
		items.RemoveAll(match);
		UpdatePositions(1);
	}

	public T FindClosest(Vector3 position) {
		int best = -1;
		for(int i = 0; i < items.Count; i++) {
			if(best < 0 || Vector3.Distance(positions[i], position) < Vector3.Distance(positions[best], position)) {
				best = i;
			}
		}
		return best < 0 ? null : items[best];
	}
}
