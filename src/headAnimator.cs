/*
 * Shows one of two rigged heads on its own camera when a level ends, choosing the head, its
 * expression, its spot and an optional voice line at random. gameController calls
 * headAnimate(true, "happy" or "sad") behind the levelEnd guard. Showing sets a 3-second timer and
 * raises the far clip target to 250. Update eases the far clip plane toward that target with
 * unscaled time and, when the timer runs out, calls headAnimate(false, ...) to set the target back
 * to 50. The Team pref decides which animator is head 0 and which clips play.
 */
using UnityEngine;

public class headAnimator : MonoBehaviour
{
    public Animator _DonaldRigged, _HillaryRigged;
    private Animator[] _head = new Animator[2];
    private Camera _camera;
    private float _cameraRenderDistance = 50f;
    public audioController _sound;
    /// <summary>
    /// Set by callers to stop a second showing in the same level; nothing in this class sets it
    /// back to false.
    /// </summary>
    public bool levelEnd;
    private float hideTimer;

    /// <summary>
    /// Three empty children of the camera, used as the places a shown head can be moved to.
    /// </summary>
    private GameObject[] headPosition = new GameObject[3];
    private string _team;

    // Use this for initialization
    void Start()
    {
        _team = PlayerPrefs.GetString("Team");
        _camera = GetComponent<Camera>();

        // Team A puts the first rigged animator in slot 0; every other team value swaps the two.
        switch (_team)
        {
            case "A": _head[0] = _DonaldRigged; _head[1] = _HillaryRigged; break;
            default: _head[0] = _HillaryRigged; _head[1] = _DonaldRigged; break;
        }

        // Both heads start hidden; headAnimate turns them on only when shown.
        _head[0].gameObject.SetActive(false);
        _head[1].gameObject.SetActive(false);

        if (_head[0] != null)
        {
            for (int i = 0; i < 3; i++)
            {
                headPosition[i] = new GameObject("HeadSpawnPosition");
                headPosition[i].transform.SetParent(transform);
            }

            // Spots 0 and 1 copy the heads' starting parent positions; spot 2 is a fixed point
            // 34.8 below and 84.3 ahead in camera space, tilted down 14 degrees.
            headPosition[0].transform.position = _head[0].transform.parent.transform.position;
            headPosition[0].transform.localRotation = _head[0].transform.parent.transform.localRotation;

            headPosition[1].transform.position = _head[1].transform.parent.transform.position;
            headPosition[1].transform.localRotation = _head[1].transform.parent.transform.localRotation;
            headPosition[2].transform.localPosition = new Vector3(0f, -34.8f, 84.3f);
            headPosition[2].transform.localRotation = Quaternion.Euler(14, 0, 0);
        }
    }

    void Update()
    {
        // The far clip plane eases toward 250 while heads show and 50 otherwise, with unscaled
        // delta time as the per-frame weight, so it keeps moving while Time.timeScale is 0.
        _camera.farClipPlane = Mathf.Lerp(_camera.farClipPlane, _cameraRenderDistance, Time.unscaledDeltaTime);

        // hide after some time....
        if (hideTimer > 0)
        {
            // Counts down in unscaled seconds; once it goes negative it is set to exactly 0 so the
            // hide call runs only once.
            hideTimer -= Time.unscaledDeltaTime;
        }
        else if (hideTimer < 0)
        {
            hideTimer = 0;
            // Hiding only sets the clip target back to 50; the head objects stay active.
            headAnimate(false, string.Empty);
            Debug.Log("head hide");
        }
    }

    public void headAnimate(bool show, string _state)
    {
        // If Start found no head for slot 0, nothing is shown.
        if (_head[0] == null)
        {
            return;
        }

        if (show)
        {
            // Both heads are turned on, then the one not picked is turned off again below.
            _head[0].gameObject.SetActive(true);
            _head[1].gameObject.SetActive(true);
            _cameraRenderDistance = 250f;
            hideTimer = 3f;
            Debug.Log("head activated!");

            // Happy: a coin flip picks head 0, which plays happy, or head 1, which plays happy for
            // team C and sad otherwise. About one time in three a team-specific voice clip also
            // plays, and applause always plays.
            if (_state == "happy")
            {
                if (Random.value < 0.5f)
                {
                    _head[0].SetTrigger("happy");
                    setRandomHeadPosition(_head[0].transform.parent.transform);
                    _head[1].gameObject.SetActive(false);

                    if(Random.value < 0.33f)
                    {
                        if(_team == "A")
                        {
                            _sound.PlaySound("donaldhappy", _sound.transform.position);
                        }
                        else
                        { 
                            _sound.PlaySound("hillaryhappy", _sound.transform.position);
                        }
                    }

                }
                else
                {
                    if (_team == "C")
                        _head[1].SetTrigger("happy");
                    else
                        _head[1].SetTrigger("sad");

                    setRandomHeadPosition(_head[1].transform.parent.transform);
                    _head[0].gameObject.SetActive(false);

                    if(Random.value < 0.33f)
                    {
                        if(_team == "A")
                        {
                            _sound.PlaySound("hillarysad", _sound.transform.position);
                        }
                        else if(_team == "C")
                        {
                            _sound.PlaySound("donaldhappy", _sound.transform.position);
                        }
                        else
                        {
                            _sound.PlaySound("donaldsad", _sound.transform.position);
                        }
                    }
                }

                _sound.PlaySound("applause", _sound.transform.position);
            }
            else
            {
                // The sad case mirrors it: head 0 plays sad, head 1 plays sad for team C and happy
                // otherwise, and boo always plays.
                if (Random.value < 0.5f)
                {
                    _head[0].SetTrigger("sad");
                    setRandomHeadPosition(_head[0].transform.parent.transform);
                    _head[1].gameObject.SetActive(false);

                    if (Random.value < 0.33f)
                    {
                        if (_team == "A")
                        {
                            _sound.PlaySound("donaldsad", _sound.transform.position);
                        }
                        else
                        {
                            _sound.PlaySound("hillarysad", _sound.transform.position);
                        }
                    }
                }
                else
                {
                    if (_team == "C")
                        _head[1].SetTrigger("sad");
                    else
                        _head[1].SetTrigger("happy");

                    setRandomHeadPosition(_head[1].transform.parent.transform);
                    _head[0].gameObject.SetActive(false);

                    if (Random.value < 0.33f)
                    {
                        if (_team == "A")
                        {
                            _sound.PlaySound("hillaryhappy", _sound.transform.position);
                        }
                        else if (_team == "C")
                        {
                            _sound.PlaySound("donaldsad", _sound.transform.position);
                        }
                        else
                        {
                            _sound.PlaySound("donaldhappy", _sound.transform.position);
                        }
                    }
                }

                _sound.PlaySound("boo", _sound.transform.position);
            }
        }
        else
        {
            _cameraRenderDistance = 50f;
        }
    }

    void setRandomHeadPosition(Transform _head)
    {
        // The thresholds split the unit range into rough thirds: 0.5 lands on spot 1 and 0.8 on
        // spot 2.
        float _randPos = Random.value;
        if (_randPos < 0.33f)
        {
            _head.position = headPosition[0].transform.position;
            _head.localRotation = headPosition[0].transform.localRotation;
        }
        else if (_randPos < 0.66f)
        {
            _head.position = headPosition[1].transform.position;
            _head.localRotation = headPosition[1].transform.localRotation;
        }
        else
        {
            _head.position = headPosition[2].transform.position;
            _head.localRotation = headPosition[2].transform.localRotation;
        }

    }

    /// <summary>
    /// Same random pick of head, trigger and spot as headAnimate, without team rules or sounds and
    /// with a 2-second hide timer; it also sets levelEnd itself.
    /// </summary>
    public void testShowHeads()
    {
        _head[0].gameObject.SetActive(true);
        _head[1].gameObject.SetActive(true);

        levelEnd = true;
        _cameraRenderDistance = 250f;
        hideTimer = 2f;
        Debug.Log("head activated!");

        string _randDone = string.Empty;
        if (Random.value < 0.5f)
        {
            _randDone = "happy";
        }
        else
        {
            _randDone = "sad";
        }

        if (_head[0] != null)
        {
            if (_randDone == "happy")
            {
                if (Random.value < 0.5f)
                {
                    _head[0].SetTrigger("happy");
                    setRandomHeadPosition(_head[0].transform.parent.transform);
                    _head[1].gameObject.SetActive(false);
                }
                else
                {
                    _head[1].SetTrigger("sad");
                    setRandomHeadPosition(_head[1].transform.parent.transform);
                    _head[0].gameObject.SetActive(false);
                }
            }
            else
            {
                if (Random.value < 0.5f)
                {
                    _head[0].SetTrigger("sad");
                    setRandomHeadPosition(_head[0].transform.parent.transform);
                    _head[1].gameObject.SetActive(false);
                }
                else
                {
                    _head[1].SetTrigger("happy");
                    setRandomHeadPosition(_head[1].transform.parent.transform);
                    _head[0].gameObject.SetActive(false);
                }
            }
        }
    }
}
