using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the waves: once no target in the current wave is evil, the next camera area and the next
/// wave open.
/// </summary>
public class LevelData : MonoBehaviour
{
    // Start is called before the first frame update
    public List<Character> targets;
    //Determines how many new characters are spawned for each wave 
    //Ex: Waves Size = 4 Character List Size = 7 [2,4,6,3] This means the first 2 characters on the list are wave one, 
    //the next 4 are wave 2 etc. etc 
    public List<int> waveTargetCount;
    public List<PolygonCollider2D> confiners;
    public PolygonCollider2D collider;
    PlayerController player;
    CinemachineConfiner confiner;
    Image GO;
    private int progress;
    void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerController>();
        confiner = GameObject.Find("VirtualCamera").GetComponent<CinemachineConfiner>();
        // points[3] of each confiner polygon is used as its right edge, so the polygon's point
        // order matters.
        Character.maxPositiveX = confiners[0].points[3].x;
        SetBounds(progress);
        // Level music, sound 1, plays on every stage except build index 1.
        if(SceneManager.GetActiveScene().buildIndex != 1)
        {
            AudioManager.Instance.Play(1);
        }
        
        GO = GameObject.Find("GO").GetComponent<Image>();
        GO.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (progress < waveTargetCount.Count - 1 && CheckTargets(progress))
        {
            // Example with waveTargetCount [2,4,6,3]: when progress becomes 1, count is 2 and
            // targets 2 to 5 are enabled. confiners needs one entry per wave, and the last wave
            // opens nothing.
            SetBounds(progress + 1);
            progress++;
            StartCoroutine(BlinkGO());
            AudioManager.Instance.Play(11);
            int count = 0;

            for (int i = 0; i < progress; i++)
            {
                count += waveTargetCount[i];
            }
            for (int i = count; i < count + waveTargetCount[progress]; i++)
            {
                
                targets[i].gameObject.SetActive(true);
            }
        }
    }

    public bool CheckTargets(int index)
    {
        int count = 0;

        for (int i = 0; i < index; i++)
        {
            count += waveTargetCount[i];
        }

        // A wave is cleared when none of its targets is still evil; a wave of size 0 counts as
        // cleared.
        for (int i = count; i < count + waveTargetCount[progress]; i++)
        {
            if (targets[i].evil)
            {
                return false;
            }
        }
        return true;
    }

    public void SetBounds(int index)
    {
        confiner.m_BoundingShape2D = confiners[index];
        confiner.InvalidatePathCache();
        // The last area lifts the right bound entirely.
        if (index == confiners.Count -1 )
        {
            Character.maxPositiveX = 10000;
            return;
        }
        Character.maxPositiveX = confiners[index].points[3].x;
    }

    public IEnumerator BlinkGO()
    {
        // Three blinks of 0.5 s on and 0.5 s off, 3 seconds in all.
        for(int i = 0; i < 3; i++)
        {
            GO.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            GO.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
