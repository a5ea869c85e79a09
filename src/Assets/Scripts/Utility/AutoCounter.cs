/*
 * Turns holding a minus or plus button into repeated callbacks, for example to step a count down
 * or up. Update must be called once per frame. Each AC_Button keeps its own press timers, and
 * after the start delay it fires its callback once per repeat interval until the button is
 * released.
 */
namespace Assets.Scripts.Utility {
    using UnityEngine;

    public class AutoCounter 
    {
        /// <summary>
        /// Per-button state: curr_StartDelay measures how long the button has been held, and
        /// curr_Accelation measures the time since the last repeat.
        /// </summary>
        [System.Serializable]
        public class AC_Button
        {
            public UIButton bt;
            public AC_Callback callback;

            float curr_Accelation = 0;
            float curr_StartDelay = 0;
            bool bCounter_Start = false;
            public bool Update(float startDelay, float accelation)
            {
                if (null == bt) return false;
                if (bt.state == UIButtonColor.State.Pressed)
                {
                    curr_StartDelay += Time.deltaTime;
                    // With startDelay 1 and accelation 0.05, the first repeat comes about 1.05 s
                    // after the press, then about every 0.05 s after that, at most once per frame.
                    if (curr_StartDelay > startDelay)
                    {
                        bCounter_Start = true;
                    }

                    if (bCounter_Start)
                    {
                        curr_Accelation += Time.deltaTime;

                        if (curr_Accelation > accelation)
                        {
                            curr_Accelation = 0;
                            return true;
                        }
                    }

                }
                else
                {
                    // Any state other than Pressed resets all timers, so the next press waits the
                    // full start delay again.
                    curr_Accelation = 0;
                    curr_StartDelay = 0;
                    bCounter_Start = false;
                }
                return false;
            }
        }
        public delegate void AC_Callback();

        public AC_Button minus_btn = new AC_Button();
        public AC_Button plus_btn = new AC_Button();
        public float startDelay = 1;
        public float accelation = 0.05f;

        public int countMin = 1;
        public int countMax = 100;
        public void Init(UIButton minus_bt, UIButton plus_bt, AC_Callback minus_callback, AC_Callback plus_callback, float startDelay, float accelation_ps, int countMin, int countMax)
        {
            // If either button is null, the method returns before changing anything, so the
            // defaults or earlier values stay.
            if (null == minus_bt || null == plus_bt)
            {
                return ;
            }
            minus_btn.bt = minus_bt;
            plus_btn.bt = plus_bt;
            minus_btn.callback = minus_callback;
            plus_btn.callback = plus_callback;
            this.startDelay = startDelay;
            // Turns repeats per second into seconds per repeat, so 20 gives 0.05; 0 gives
            // infinity, and no repeat ever fires.
            this.accelation = 1 / accelation_ps;
            this.countMin = countMin;
            this.countMax = countMax;
        }
        public void Update()
        {
            if (null == minus_btn || null == plus_btn)
            {
                return ;
            }
            // Minus takes priority: plus_btn.Update runs only on frames where minus does not fire,
            // so the plus timers do not advance on those frames.
            if (minus_btn.Update(startDelay, accelation))
            {
                if (null != minus_btn.callback)
                {
                    minus_btn.callback();
                }

            }
            else
            {
                if (plus_btn.Update(startDelay, accelation))
                {
                    if (null != plus_btn.callback)
                    {
                        plus_btn.callback();
                    }
                }
            }
        }
    }
}
