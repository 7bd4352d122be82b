/*
 * Repositions the sibling UITable once, at the end of its first frame, via a coroutine started in
 * Start.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// UITable repositioning hotfix
/// </summary>
[RequireComponent(typeof (UITable))]
public class UITableHelper : MonoBehaviour
{
  private void Start()
  {
    StartCoroutine(Reposition());
  }

  private IEnumerator Reposition()
  {
    yield return new WaitForEndOfFrame();
    GetComponent<UITable>().Reposition();
  }
}
