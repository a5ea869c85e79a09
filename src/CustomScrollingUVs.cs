using UnityEngine;

//ずらす対象のスクリプトを適用したゲームオブジェクトを指定バッファを加えてからずらすかどうか切り替えることができる
public class CustomScrollingUVs : MonoBehaviour {
  public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
  public string textureName = "_MainTex";
  public int materialIndex;
  public float Term;
  public float ShowTime;
  private float progresstime;
  private float ShowPrgressTime;

  Vector2 uvOffset = Vector2.zero;
  void Start()
  {
      // Starting at Term skips the first wait, so scrolling begins on the first frame.
      progresstime = Term;
      ShowPrgressTime = 0.0f;
  }
  void LateUpdate()
  {
      if (progresstime < Term)
      {
           
          progresstime += Time.deltaTime;
      }
      else
      {
          if (ShowPrgressTime < ShowTime)
          {
              ShowPrgressTime += Time.deltaTime; 
              GetComponent<Renderer>().enabled = true;
              uvOffset += (uvAnimationRate * Time.deltaTime);

              if (GetComponent<Renderer>().enabled)
              {
                  // materialIndex must be below the material count, or this throws.
                  GetComponent<Renderer>().materials[materialIndex].SetTextureOffset(textureName, uvOffset);
              }
          }
          else
          {
              GetComponent<Renderer>().enabled = false;
              uvOffset = Vector2.zero;
              // Resetting both timers makes each later cycle wait a full Term first.
              ShowPrgressTime = 0.0f;
              progresstime = 0.0f;
          }
    }
  }
}
