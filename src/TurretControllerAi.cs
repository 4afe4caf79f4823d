using System;
using UnityEngine;

public class TurretControllerAi : MonoBehaviour
{
    private static readonly float s_min = 0.000001f; 

    public TurretState State;

    public bool On;
    
    private UnitState m_targetState;

    private void Start()
    {
        if(!On)
        {
            enabled = false;
        }
        if (State == null)
        {
            Debug.LogError("DEFENDER: State not set", this);
        }
        if (State.AttackRef == null)
        {
            Debug.LogError("DEFENDER: Attack not set", this);
        }
        if (State.StatsRef == null)
        {
            Debug.LogError("DEFENDER: Stats not set", this);
        }
    }

    public void ResetTarget()
    {
        m_targetState = null;
    }

    private void Update()
    {
        // if previous target died, erase old target
        if (m_targetState != null && m_targetState.IsDead)
        {
            State.ResetTarget();
        }
        if (!GameState.Instance.AllowInput)
        {
            return;
        }

        // if no target, we will target random or nearest enemy
        if (State.AttackRef.TargetUnit == null)
        {
            int numEnemies = State.UnitsRoot.childCount;

            // if no children, return
            if (numEnemies == 0)
            {
                return;
            }

            float distLowest = 9999.0f;
            Transform obChosen = null;

            bool random = UnityEngine.Random.Range(0.0f, 1.0f) >= 0.9f;
            if (random)
            {
                Transform go = State.UnitsRoot.GetChild(UnityEngine.Random.Range(0, State.UnitsRoot.childCount));
                if (go.gameObject.layer != LayersHelper.UnitEnemy)
                {
                    return;
                }

                obChosen = go;
            }
            else
            {
                for (int i = 0; i < State.UnitsRoot.childCount; ++i)
                {
                    Transform go = State.UnitsRoot.GetChild(i);
                    if (go.gameObject.layer != LayersHelper.UnitEnemy)
                    {
                        continue;
                    }

                    Vector2 pos = (Vector2)transform.position;
                    Vector2 cur = (Vector2)go.position;
                    float dist = (cur - pos).SqrMagnitude();

                    if (dist < distLowest)
                    {
                        distLowest = dist;
                        obChosen = go;
                    }
                }
            }

            if (obChosen != null)
            {
                m_targetState = obChosen.GetComponent<UnitState>();
                State.AttackRef.TargetUnit = obChosen;
                State.AttackRef.TargetUnitState = m_targetState;

                State.NewTargetLocked();
            }
        }
    }

    public static Vector3 Intercept(Vector3 src, Vector3 dst, float srcSpd, float destSpd)
    {
        // Difference of Destination and Source in X axis
        float diffX = (dst.x - src.x);

        // Similarly Difference of Destination and Source in Y axis   
        float diffY = (dst.y - src.y);

        // a from ax^2 + bx + c = 0 i.e. quadratic equation
        float a = destSpd* destSpd - srcSpd * srcSpd;

        // b from ax^2 + bx + c = 0 ie.quadratic equation
        float b = (2.0f * (destSpd * diffX));

        // c from ax^2 + bx + c = 0 i.e.quadratic equation
        float c = (diffX * diffX + diffY * diffY);

        // In a quadratic equation there will 2 answers. 
        Vector3 ts = QuadSolve(a, b, c);

        // Vector3.forward marks an equation without solution
        if (ts != Vector3.forward)
        {
            // This segment is used to calculate x and y values once the time is known   
            // minimum value is considered to determine hit position   
            float t = Mathf.Min(ts.x, ts.y);
            if (t < 0)
            {
                t = Mathf.Max(ts.x, ts.y);
            }
            if (t > 0)
            {
                return new Vector3(dst.x + destSpd * t, dst.y, 0.0f);
            }
        }

        return dst;
    }

    private static Vector3 QuadSolve(float a, float b, float c)
    {
        Vector3 s = Vector3.zero; 

        if (Mathf.Abs(a) < s_min)
        {
            if (Mathf.Abs(b) < s_min)
            {
                s = Mathf.Abs(c) < s_min 
                    ? Vector3.zero 
                    : Vector3.forward;
            }
            else
            {
                s = new Vector3(-c / b, -c / b, 0.0f); 
            }
        }
        else
        {
            float disc = b * b - 4.0f * a * c;       

            if (disc >= 0.0f)
            {
                disc = Mathf.Sqrt(disc);    
                a = 2.0f * a;                 
                s = new Vector3((-b - disc) / a, (-b + disc) / a, 0.0f);  
            }
        }
        return s;
    }
}
