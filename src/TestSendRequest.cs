/*
 * Sends test registration and login requests from coroutines started by two public methods. Each
 * request puts the user name and an MD5 hash in the query string, carries the password in a form
 * body, waits for the response, then logs a result by comparing the response text.
 */
using UnityEngine;
using System.Collections;

public class TestSendRequest : MonoBehaviour {

    string secretKey = "SECRET_KEY_PLACEHOLDER"; // Edit this value and make sure it's the same as the one stored on the server
	
    public void SendRegistrationRequest () {
        StartCoroutine(PostRegister("testuser", "TEST_PASSWORD", "testuser@mail.example"));
    }

    public void SendLoginRequest() {
        StartCoroutine(PostLogin("testuser", "TEST_PASSWORD"));
    }

    IEnumerator PostRegister(string name, string pass, string email){
        // The hash input is name, password and key joined in that order with no separator.
        string hash = MD5.Md5Sum(name + pass + secretKey);

        string post_url = "http://localhost/rushhour/index.php?" + "username=" + WWW.EscapeURL(name) + "&email="+ WWW.EscapeURL(email) +"&hash="+ hash;

        Debug.Log("sending register request for " + name);

        WWWForm form = new WWWForm();
        form.AddField("password", pass);
        WWW hs_post = new WWW(post_url, form);
        yield return hs_post; // Wait until the download is done
        
        // An error does not end the coroutine; the response text is still compared below, so a
        // failed request also logs a failed registration.
        if (hs_post.error != null){
                print("Error occured while trying to register account " + hs_post.error);
        }
        
        if (hs_post.text.Equals("register success")){
            Debug.Log("successfully registered");
        }else{
            Debug.Log("failed to register account");
        }
    }

    IEnumerator PostLogin(string name, string pass) {
        string hash = MD5.Md5Sum(name + pass + secretKey);

        string post_url = "http://localhost/rushhour/login.php?" + "username=" + WWW.EscapeURL(name) + "&hash=" + hash;

        Debug.Log("sending login request for " + name);

        WWWForm form = new WWWForm();
        form.AddField("password", pass);
        WWW hs_post = new WWW(post_url, form);
        yield return hs_post; // Wait until the download is done

        if (hs_post.error != null) {
            print("Error occured while trying to login to account " + hs_post.error);
        }
        else if (hs_post.text.Equals("true")) {
            Debug.Log("successfully login");
        }
        else if(hs_post.text.Equals("false")){
            Debug.Log("failed to login");
        }else {
            Debug.Log(hs_post.text);
        }

    }


}
