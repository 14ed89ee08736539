/*
 * Shows the leaderboard held by LeaderboardController. PrepareLeaderboard shows cached content, or
 * shows a loading view and asks SocialController for data. The update event then swaps back to
 * content and rebuilds the rows. UpdateUI reuses existing rows in order, creates more as needed
 * and hides leftovers. It puts the local user's row on top, then starts avatar loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class LeaderboardPanel : MonoBehaviour
{
    public GameObject loading;
    public GameObject leaderboardUserItemPrefab;
    public GameObject content;

	void OnEnable()
    {
        GAController.Instance.googleAnalytics.LogScreen("Leaderboard");

    }

    void Start()
    {
        LeaderboardController.Instance.OnLeaderboardUpdated += OnLeaderboardUpdated;
    }

    void OnDestroy()
    {
        LeaderboardController.Instance.OnLeaderboardUpdated -= OnLeaderboardUpdated;
    }

    public void PrepareLeaderboard()
    {
        LeaderboardController leaderboardController = LeaderboardController.Instance;
        // When no new request is needed, the rows already built are shown as they are.
        if (!leaderboardController.IsNeedRequestLeaderboard())
        {
            content.SetActive(true);
            loading.SetActive(false);
        }
        else
        {
            loading.SetActive(true);
            content.SetActive(false);
            SocialController.Instance.TryGetLeaderbord();
        }
    }

    void OnLeaderboardUpdated()
    {
        content.SetActive(true);
        loading.SetActive(false);
        // UpdateUI never yields, so the whole rebuild finishes inside this call.
        StartCoroutine(UpdateUI());
    }

    IEnumerator UpdateUI()
    {
        Transform contentTransform = content.transform;

        int index = 0;

        var usersList = LeaderboardController.Instance.leaders;

        List<System.Action> loadPictureActions = new List<System.Action>();

        // The rows are taken in their order before the loop, since it moves each row it fills.
        List<Transform> rows = new List<Transform>();
        foreach (Transform row in contentTransform)
        {
            rows.Add(row);
        }

        foreach (LeaderboardUser user in usersList)
        {
            GameObject go = null;
            // Rows are reused by position before new ones are instantiated, e.g. 5 rows and 8
            // users reuse 5 and create 3.
            if (index < rows.Count)
            {
                go = rows[index].gameObject;
                go.SetActive(true);
            }
            else
            {
                go = GameObject.Instantiate(leaderboardUserItemPrefab);
                // Passing false keeps the prefab's local layout values instead of keeping its
                // world position.
                go.transform.SetParent(contentTransform, false);
                go.transform.localScale = Vector3.one;
            }

            LeaderboardUserItem lui = go.GetComponent<LeaderboardUserItem>();
            lui.positionText.text = user.position.ToString();

            // An actualRating of -1 means there is none, so the stored rating is shown.
            if (user.actualRating != -1)
            {
                lui.ratingText.text = user.actualRating.ToString();
            }
            else 
            {
                lui.ratingText.text = user.rating.ToString();
            }
            lui.firstNameText.text = user.firstName;
            lui.lastNameText.text = user.shortLastName;

            {
                // Local copies give each deferred action its own row and user.
                LeaderboardUserItem lui2 = lui;
                LeaderboardUser lu = user;
                loadPictureActions.Add(() =>
                {
                    // The picture is requested only after user info loads, and the avatar changes
                    // only if the picture also loads.
                    lu.LoadUserInfo((bool result) =>
                    {
                        if (result)
                        {
                            lu.LoadPicture((bool loadPictureResult) =>
                            {
                                if(loadPictureResult)
                                {
                                    lui2.avatarImage.overrideSprite = lu.picture;
                                }
                            });
                        }
                        else
                        {

                        }
                    });
                });
            }

            // In every branch the name texts end up as the social user's loaded names or "..."
            // placeholders. The avatar is cleared unless a main picture is already loaded.
            SocialUser su = SocialController.Instance.GetSocialUserById(user.userID);
            if(su!=null)
            {
                if(su.IsNameLoaded())
                {
                    lui.firstNameText.text = su.firstName;
                    lui.lastNameText.text = su.shortLastName;
                }
                else
                {
                    lui.firstNameText.text = "...";
                    lui.lastNameText.text = "...";
                }

				if(su.IsMainPictureLoaded())
                {
                    lui.avatarImage.overrideSprite = su.picture;
                }
                else
                {
                    lui.avatarImage.overrideSprite = null;
                }
            }
            else
            {
                lui.firstNameText.text = "...";
                lui.lastNameText.text = "...";
                lui.avatarImage.overrideSprite = null;
            }
            // The local user's row moves to the top. Every other row goes to the end, so the rest
            // follow list order.
            if (SocialController.Instance.user.Equals(user))
            {
                go.transform.SetAsFirstSibling();
            }else
            {
                go.transform.SetAsLastSibling();
            }

            index++;
        }

        // Rows beyond the user count are hidden, e.g. 12 rows for 8 users hide the last 4.
        for (int i=index;i < rows.Count; i++)
        {
            rows[i].gameObject.SetActive(false);
        }

        // One action was added per user, so index equals the action count. Loads start from the
        // last user back to the first.
        for (int i = index - 1; i >= 0; i--)
        {
            var action = loadPictureActions[i];
            if (action != null)
            {
                action();
            }
        }

        yield break;
    }
}
