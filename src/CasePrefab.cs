/*
 * Hosts a Case: on Start it parks and hides itself, computes the case's PRD constant and marks
 * premium names. Its animator stays frozen on each enable until PlayOpenAnimation runs.
 */
using UnityEngine;

public class CasePrefab : ItemPrefab
{
    public Case _case;
    [Range(0, 1)]
    public float security;
    public bool premium;
    private Animator animator;

    public override Item item
    {
        get { return _case; }
    }

    public override void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();
        transform.position = new Vector3(30, 0, 0);
        gameObject.SetActive(false);
        _case.SetPRD();
        if (premium)
        {
            _case.name += " " + LangManager.GetString("PremiumCaseName");
            _case.description += LangManager.GetString("PremiumCaseDescription");
        }
    }

    public void OnEnable()
    {
        if (animator != null)
        {
            animator.speed = 0;
        }
    }

    public void PlayOpenAnimation()
    {
        animator.speed = 1;
    }
}
